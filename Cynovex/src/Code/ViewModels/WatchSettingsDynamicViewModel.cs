/*
 * Builds the rows of the watch settings list from the connected watch's settings image and sends
 * each row to the page that edits it. Start picks the layout from Profile: the root when Profile
 * is -1, or one workout profile's page when Profile is zero or more. Profile is set by Init from
 * the navigation argument "profile". Arrow and text rows run their own command through SelectRow.
 * Picker rows write straight into the image through SetLanguage or SetUnits. Every write raises
 * SettingsManagerValueSetter.isPropertyChanged, so the change is saved later.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Cynovex.Code.Models;
using Cynovex.Code.Utility;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings.Clock;
using Cynovex.Code.ViewModels.HomeModels.Workouts;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The watch settings tree read from the connected watch's settings file: the root lists the
    /// clock, user, language and units settings, the workout profiles and restore; a profile page
    /// lists that profile's workout settings. Rows lead to the setting pages with ShowViewModel.
    /// </summary>
    public class WatchSettingsDynamicViewModel : BaseViewModel
    {
        /// <summary>
        /// The order in which the root lists the workout profiles. ShowProfile sends Swim to its
        /// own page and every other profile back to this view model.
        /// </summary>
        private static readonly WorkoutProfile[] Profiles = { WorkoutProfile.Run, WorkoutProfile.Bike, WorkoutProfile.Swim, WorkoutProfile.Multisport, WorkoutProfile.Other };
        private ObservableCollection<SettingsModelItem> settingsItemSource = new ObservableCollection<SettingsModelItem>();
        private string viewName;
        private bool isBackVisible;

        /// <summary>
        /// The workout profile whose page is shown, or -1 for the root.
        /// </summary>
        public int Profile { get; private set; } = -1;

        /// <summary>
        /// The settings image of the connected watch: loaded from the watch's settings file when the
        /// image holds another watch's settings (the image keeps this watch's edits not yet saved).
        /// </summary>
        public static ISettingsFileManager LoadWatchSettings()
        {
            // The same settings image is returned whether or not it gets reloaded, so edits
            // already made to it are kept unless the watch's file is read below.
            var settings = Mvx.Resolve<ISettingsFileManager>();
            try
            {
                var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                // The file is read only when a watch is connected and has a settings file, and the
                // image's version id, read as ASCII, does not start with that watch's unique id.
                if (watch != null && watch.SettingsFile != null && !Encoding.ASCII.GetString(settings.Get_settings_version_id()).StartsWith(watch.WatchUniquID ?? "", StringComparison.Ordinal))
                {
                    settings.ReadSettingsBinary(watch.SettingsFile, watch.SettingsFile.Length);
                }
            }
            catch (Exception ex)
            {
                // A failed read is logged and the image is returned as it was; it is never left
                // null.
                Mvx.Resolve<ILoggerService>().Debug(typeof(WatchSettingsDynamicViewModel).Name + ex.StackTrace + ex.ToString());
            }
            return settings;
        }

        /// <summary>
        /// Maps a profile index to its display name. Run, Bike, Swim and Multisport have their own
        /// names; any other value, including -1, gets the "other" name.
        /// </summary>
        public static string ProfileName(int profile)
        {
            switch ((WorkoutProfile)profile)
            {
                case WorkoutProfile.Run: return AppResources.Run;
                case WorkoutProfile.Bike: return AppResources.Bike;
                case WorkoutProfile.Swim: return AppResources.Swim;
                case WorkoutProfile.Multisport: return AppResources.multisport;
                default: return AppResources.other;
            }
        }

        /// <summary>
        /// MvvmCross fills this from the "profile" navigation argument. With no argument, as from
        /// BackCommand, it stays -1 and the root is shown.
        /// </summary>
        public void Init(int profile = -1)
        {
            Profile = profile;
        }

        public override void Start()
        {
            // Only a profile page shows a back button. Its title is the profile's name, and the
            // root's title is the general watch settings title.
            IsBackVisible = Profile >= 0;
            ViewName = Profile >= 0 ? ProfileName(Profile) : AppResources.Watch_Settings;
            SettingsItemSource = new ObservableCollection<SettingsModelItem>(Profile >= 0 ? ProfileRows() : RootRows());
        }

        public ObservableCollection<SettingsModelItem> SettingsItemSource
        {
            get { return settingsItemSource; }
            set { SetProperty(ref settingsItemSource, value); }
        }

        public string ViewName
        {
            get { return viewName; }
            set { SetProperty(ref viewName, value); }
        }

        public bool IsBackVisible
        {
            get { return isBackVisible; }
            set { SetProperty(ref isBackVisible, value); }
        }

        public ICommand TableSelectionCommand
        {
            // A new command is built on each read. SelectRow decides which rows react.
            get { return new MvxCommand<SettingsModelItem>(SelectRow); }
        }

        public IMvxCommand BackCommand
        {
            // No argument is passed, so the new instance's Init leaves Profile at -1 and the root
            // is shown.
            get { return new MvxCommand(() => ShowViewModel<WatchSettingsDynamicViewModel>()); }
        }

        /// <summary>
        /// After a picker row changed: the change is kept for the save on leaving the page.
        /// </summary>
        public void ShowHide(SettingsModelItem item, string subTitle)
        {
            // Only the row's subtitle and the unsaved flag change here; the setting itself is
            // written by the picker's SelectionCommand.
            item.SubTitle = subTitle;
            SettingsManagerValueSetter.isPropertyChanged = true;
        }

        private List<SettingsModelItem> RootRows()
        {
            // Read before the rows are built, so the language and units pickers start at the
            // watch's stored indexes.
            var settings = LoadWatchSettings();
            var rows = new List<SettingsModelItem>
            {
                Header(AppResources.Settings),
                Arrow(AppResources.time_date, () => ShowViewModel<ClockSettingsDateTimeViewModel>()),
                Arrow(AppResources.alarms, () => ShowViewModel<AlarmViewModel>()),
                Arrow(AppResources.timer, () => ShowViewModel<ClockSettingsTimerViewModel>()),
                Picker(ViewTypeName.Language, AppResources.language, SetupStepViewModel.LanguageNames, settings.Get_settings_globalflags_languageindex(), SetLanguage),
                Picker(ViewTypeName.Units, AppResources.units, new[] { AppResources.Imperial, AppResources.Metric }, settings.Get_settings_globalflags_systemunits(), SetUnits),
                Header(AppResources.user_info),
                Arrow(AppResources.user_info, () => ShowViewModel<UserInfoSettingsViewModel>()),
                Arrow(AppResources.gender, () => ShowViewModel<UserInfoGenderViewModel>()),
                Header(AppResources.my_watches),
                Arrow(AppResources.About_Watch, () => ShowViewModel<AboutWatchViewModel>()),
                Arrow(AppResources.remove_watch, () => ShowViewModel<RemoveWatchListViewModel>(new { popup = "RemoveWatchListView" })),
                Header(AppResources.Workouts),
            };
            // One arrow row per entry of Profiles. Each lambda captures its own p, so each row
            // opens its own profile.
            rows.AddRange(Profiles.Select(p => Arrow(ProfileName((int)p), () => ShowProfile(p))));
            rows.Add(Header(AppResources.restore));
            // A text row whose command opens the restore popup. SelectRow runs it, which it does
            // for text rows as well as arrow rows.
            rows.Add(new SettingsModelItem { CellType = SettingsCellType.Text, Title = AppResources.restore, SubTitle = AppResources.restore, SelectionCommand = new MvxCommand(ShowRestore) });
            return rows;
        }

        private List<SettingsModelItem> ProfileRows()
        {
            // Copied into a local so every row's lambda passes the profile this page was built
            // for.
            int p = Profile;
            return new List<SettingsModelItem>
            {
                Header(ProfileName(p)),
                Arrow(AppResources.alerts, () => ShowViewModel<AlertsViewModel>(new { profile = p })),
                Arrow(AppResources.intervals, () => ShowViewModel<IntervalsViewModel>(new { profile = p })),
                Arrow(AppResources.auto_lap, () => ShowViewModel<WorkoutsAutolapViewModel>(new { profile = p })),
                Arrow(AppResources.race_mode, () => ShowViewModel<RaceModeViewModel>(new { profile = p })),
                Arrow(AppResources.training_pages_small, () => ShowViewModel<TrainingPageViewModel>(new { profile = p })),
                Arrow(AppResources.auto_scroll, () => ShowViewModel<AutoScrollViewModel>(new { profile = p })),
                Arrow(AppResources.Custom_Workouts, () => ShowViewModel<CustomWorkoutsViewModel>(new { profile = p })),
            };
        }

        private void ShowProfile(WorkoutProfile profile)
        {
            // Swim has its own workouts page; every other profile opens a profile page of this
            // view model.
            if (profile == WorkoutProfile.Swim)
            {
                ShowViewModel<SwimWorkoutsViewModel>(new { profile = (int)profile });
            }
            else
            {
                ShowViewModel<WatchSettingsDynamicViewModel>(new { profile = (int)profile });
            }
        }

        private static SettingsModelItem Header(string title)
        {
            // HeaderType 1 marks a section header. SelectRow only acts on rows whose HeaderType is
            // 0, so tapping a header does nothing.
            return new SettingsModelItem { HeaderType = 1, CellType = SettingsCellType.NoSelectText, Title = title };
        }

        private static SettingsModelItem Arrow(string title, Action show)
        {
            return new SettingsModelItem { CellType = SettingsCellType.Arrow, Title = title, SelectionCommand = new MvxCommand(show) };
        }

        private static SettingsModelItem Picker(ViewTypeName name, string title, IList<string> choices, int index, Action<int> apply)
        {
            // Clamps the stored index into the range of choices so a value the list cannot show
            // still picks a row. For example, with the two unit choices, 5 becomes 1 and -1
            // becomes 0.
            index = Math.Max(0, Math.Min(choices.Count - 1, index));
            return new SettingsModelItem
            {
                CellType = SettingsCellType.Picker,
                ViewName = name,
                Title = title,
                PickerCombo = choices.Select(c => new PickerComboItem { Text = c, Value = c }).ToList(),
                SelectedIndex = index,
                PickerSelectionIndex = index,
                SubTitle = choices[index],
                SelectionCommand = new MvxCommand<SettingsModelItem>(item => apply(item.PickerSelectionIndex >= 0 ? item.PickerSelectionIndex : item.SelectedIndex)),
            };
        }

        /// <summary>
        /// Arrow and text rows open their page; picker rows act through their picker.
        /// </summary>
        private void SelectRow(SettingsModelItem item)
        {
            // Picker and header rows are not run here; a picker applies its value through its own
            // SelectionCommand.
            if (item != null && item.HeaderType == 0 && (item.CellType == SettingsCellType.Arrow || item.CellType == SettingsCellType.Text))
            {
                item.SelectionCommand?.Execute();
            }
        }

        private void SetLanguage(int index)
        {
            try
            {
                // The index is written as given, and the unsaved flag is set only after the write
                // succeeds; a failure is only logged.
                Mvx.Resolve<ISettingsFileManager>().Set_settings_globalflags_languageindex(index);
                SettingsManagerValueSetter.isPropertyChanged = true;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Imperial or metric for every unit of the watch, the user's height and weight included
        /// (their values stay the same, only the units they are shown in change), and for the
        /// user's workouts here and in the profile.
        /// </summary>
        private void SetUnits(int index)
        {
            try
            {
                var settings = Mvx.Resolve<ISettingsFileManager>();
                // The units picker lists Imperial then Metric, so index 1 means metric and every
                // other index means standard. For example, picking Imperial (0) gives
                // SYSTEM_UNITS_STANDARD.
                var units = index == 1 ? SystemUnits.SYSTEM_UNITS_METRIC : SystemUnits.SYSTEM_UNITS_STANDARD;
                settings.Set_settings_globalflags_systemunits((int)units);
                settings.Set_settings_globalflags_distanceunits((int)units);
                settings.Set_settings_globalflags_paceunits((int)units);
                settings.Set_settings_globalflags_speedunits((int)units);
                settings.Set_settings_globalflags_altitudeunits((int)units);
                // Height and weight take the enum value itself, while the global unit flags above
                // take its integer.
                settings.Set_settings_user_flags_Height_Units(units);
                settings.Set_settings_user_flags_Weight_Units(units);
                SettingsManagerValueSetter.isPropertyChanged = true;
                // The same unit value is handed to SaveUserUnits after the image has been updated.
                SaveUserUnits((int)units);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        private void ShowRestore()
        {
            // Opens the restore list as a popup.
            ShowViewModel<RestoreWatchListViewModel>(new { popup = "RestoreWatchList" });
        }
    }
}
