/*
 * Edits the training pages of one workout profile: on/off per page, the number of lines, and the
 * field each line shows. Init clamps the page number, and Load rebuilds every bound value from the
 * settings image: the edit-line picker, the four line rows, the page rows and the grouped field
 * list. Each setter (SetLines, SetOnOff, SelectLineItem, SelectItem) validates its input, writes
 * through Write when something changed, and reloads. Page and EditLineSelectedIndex are the only
 * state kept between loads. Load clamps both against the stored flags, so a shrinking line count
 * never leaves the edited line past the end.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cynovex.Code.DataModels;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels.HomeModels.Workouts
{
    /// <summary>
    /// The training (display) pages of one workout profile: whether a page is on (page 1 always
    /// is), how many lines it shows (1 to 4), and what each line shows. The list
    /// TrainingPageItemSource holds the five pages (CellType Arrow, Index = page) and, under
    /// headers, the fields a line can show (CellType Text, Index = DisplayPageLineItem); choosing
    /// a page shows it, choosing a field puts it on the line being edited. The lines table and
    /// the edit-line picker choose that line.
    /// </summary>
    public class TrainingPageViewModel : WorkoutSettingsViewModel
    {
        /// <summary>
        /// Lines run 1 to MaxLines on the watch; picker indices are lines minus one.
        /// </summary>
        public const int MaxLines = 4;

        /// <summary>
        /// Group g is listed under headers[g] in Load, so the order here must match the headers
        /// array there.
        /// </summary>
        private static readonly DisplayPageLineItem[][] Groups =
        {
            new[] { DisplayPageLineItem.ChronoTime, DisplayPageLineItem.LapTime, DisplayPageLineItem.TimeOfDay },
            new[] { DisplayPageLineItem.Distance, DisplayPageLineItem.LapDistance, DisplayPageLineItem.LapNumber },
            new[] { DisplayPageLineItem.Pace, DisplayPageLineItem.AveragePace, DisplayPageLineItem.LapPace },
            new[] { DisplayPageLineItem.Speed, DisplayPageLineItem.AverageSpeed, DisplayPageLineItem.LapSpeed, DisplayPageLineItem.MaxSpeed },
            new[] { DisplayPageLineItem.Calories, DisplayPageLineItem.Elevation, DisplayPageLineItem.Ascent, DisplayPageLineItem.Descent }
        };

        private bool onOffHide;
        private int linesSelectedIndex, onOffIndex, editLineSelectedIndex;
        private ObservableCollection<TrainingPageModelItem> lineItemsItemSource = new ObservableCollection<TrainingPageModelItem>();
        private ObservableCollection<TrainingPageModelItem> trainingPageItemSource = new ObservableCollection<TrainingPageModelItem>();
        private IEnumerable<string> editLinesSource = new List<string>();

        /// <summary>
        /// Zero-based: page 0 is the page shown as "1", which can never be turned off.
        /// </summary>
        public int Page { get; private set; }

        public void Init(int profile, int page = 0)
        {
            base.Init(profile);
            // Out-of-range pages are clamped into 0 through Page5, so a negative page opens the
            // first page and an oversized one the last.
            Page = Math.Max(0, Math.Min(page, (int)DisplayPageIndex.Page5));
        }

        public IMvxCommand SelectedCommand
        {
            get { return new MvxCommand<TrainingPageModelItem>(SelectItem); }
        }

        public IEnumerable<string> LinesSource
        {
            // Yields "1" to "4"; the chosen index is the line count minus one.
            get { return Enumerable.Range(1, MaxLines).Select(n => n.ToString()); }
        }

        public IEnumerable<string> PickerOnOff
        {
            get { return OnOffPickerData; }
        }

        public IEnumerable<string> EditLinesSource { get { return editLinesSource; } set { SetProperty(ref editLinesSource, value); } }
        public bool OnOffHide { get { return onOffHide; } set { SetProperty(ref onOffHide, value); } }
        public int LinesSelectedIndex { get { return linesSelectedIndex; } set { SetProperty(ref linesSelectedIndex, value); } }
        public int OnOffIndex { get { return onOffIndex; } set { SetProperty(ref onOffIndex, value); } }
        public int EditLineSelectedIndex { get { return editLineSelectedIndex; } set { SetProperty(ref editLineSelectedIndex, value); } }
        public ObservableCollection<TrainingPageModelItem> LineItemsItemSource { get { return lineItemsItemSource; } set { SetProperty(ref lineItemsItemSource, value); } }
        public ObservableCollection<TrainingPageModelItem> TrainingPageItemSource { get { return trainingPageItemSource; } set { SetProperty(ref trainingPageItemSource, value); } }

        private DisplayPageIndex PageIndex
        {
            get { return (DisplayPageIndex)Page; }
        }

        /// <summary>
        /// The name a line item has on the watch's display.
        /// </summary>
        public static string LineItemName(DisplayPageLineItem item)
        {
            switch (item)
            {
                case DisplayPageLineItem.ChronoTime: return AppResources.chrono;
                case DisplayPageLineItem.LapTime: return AppResources.lap_time;
                case DisplayPageLineItem.Distance: return AppResources.distance;
                case DisplayPageLineItem.LapDistance: return AppResources.lap_distance;
                case DisplayPageLineItem.Pace: return AppResources.pace;
                case DisplayPageLineItem.AveragePace: return AppResources.average_pace;
                case DisplayPageLineItem.LapPace: return AppResources.lap_pace;
                case DisplayPageLineItem.Speed: return AppResources.speed;
                case DisplayPageLineItem.AverageSpeed: return AppResources.average_speed;
                case DisplayPageLineItem.LapSpeed: return AppResources.lap_speed;
                case DisplayPageLineItem.MaxSpeed: return AppResources.max_speed;
                case DisplayPageLineItem.Calories: return AppResources.Calories;
                case DisplayPageLineItem.Elevation: return AppResources.elevation;
                case DisplayPageLineItem.Ascent: return AppResources.ascent;
                case DisplayPageLineItem.Descent: return AppResources.descent;
                case DisplayPageLineItem.LapNumber: return AppResources.lap_number;
                case DisplayPageLineItem.TimeOfDay: return AppResources.time_of_day;
                // Values without a name here show as "-".
                default: return "-";
            }
        }

        protected override void Load()
        {
            var s = Settings;
            var p = WorkoutProfile;
            var flags = s.Get_settings_workoutProfiles_display_pages_flags(p, PageIndex);
            // Stored counts are clamped to 1..4, so 0 reads as one line and 9 as four.
            int lines = Math.Max(1, Math.Min(flags.NumberOfLines, MaxLines));
            // Keeps the edited line inside the page; editing line index 3 on a page cut to two
            // lines moves the edit to index 1.
            int line = Math.Min(EditLineSelectedIndex, lines - 1);
            var current = s.Get_settings_workoutProfiles_display_pages_lineItems(p, PageIndex, (DisplayPageLineIndex)line);
            ViewName = ProfileName + " - " + string.Format(AppResources.training_page_n, Page + 1);
            // Page 0 hides the on/off picker and always reads as on.
            OnOffHide = Page == 0;
            OnOffIndex = Page == 0 || flags.Enabled ? 1 : 0;
            EditLinesSource = Enumerable.Range(1, lines).Select(n => string.Format(AppResources.line_number, n)).ToList();
            EditLineSelectedIndex = line;
            LinesSelectedIndex = lines - 1;
            // All four line rows are built even when fewer lines are used; IsSelected marks the
            // line being edited.
            LineItemsItemSource = new ObservableCollection<TrainingPageModelItem>(Enumerable.Range(0, MaxLines).Select(n => new TrainingPageModelItem
            {
                CellType = SettingsCellType.PageAddCell,
                Index = n,
                IsSelected = n == line,
                Title = string.Format(AppResources.line_number, n + 1) + ": " + LineItemName(s.Get_settings_workoutProfiles_display_pages_lineItems(p, PageIndex, (DisplayPageLineIndex)n))
            }));
            // Header rows carry HeaderType 1 and Index -1, which SelectItem ignores.
            var fields = new ObservableCollection<TrainingPageModelItem> { new TrainingPageModelItem { HeaderType = 1, CellType = SettingsCellType.NoSelectText, Title = AppResources.training_pages_small, Index = -1 } };
            for (int page = 0; page <= (int)DisplayPageIndex.Page5; page++)
            {
                // Same page-0 rule as above, so the first page is always labelled on.
                bool on = page == 0 || s.Get_settings_workoutProfiles_display_pages_flags(p, (DisplayPageIndex)page).Enabled;
                fields.Add(new TrainingPageModelItem { CellType = SettingsCellType.Arrow, Index = page, IsSelected = page == Page, Title = string.Format(AppResources.training_page_n, page + 1) + " (" + (on ? AppResources.on : AppResources.off) + ")" });
            }
            var headers = new[] { AppResources.time, AppResources.distance, AppResources.pace, AppResources.speed, AppResources.more };
            for (int g = 0; g < Groups.Length; g++)
            {
                fields.Add(new TrainingPageModelItem { HeaderType = 1, CellType = SettingsCellType.NoSelectText, Title = headers[g], Index = -1 });
                foreach (var item in Groups[g])
                {
                    // Index holds the field's enum value, which SelectItem casts back; IsSelected
                    // marks the field now on the edited line.
                    fields.Add(new TrainingPageModelItem { CellType = SettingsCellType.Text, Title = LineItemName(item), Index = (int)item, IsSelected = item == current });
                }
            }
            // The list is built apart and assigned once, so the view gets a single change notice.
            TrainingPageItemSource = fields;
        }

        /// <summary>
        /// Stores the number of lines chosen in the lines picker.
        /// </summary>
        public void SetLines()
        {
            var flags = Settings.Get_settings_workoutProfiles_display_pages_flags(WorkoutProfile, PageIndex);
            // Ignores a picker with no choice (-1) or past MaxLines, and skips the write when the
            // count is unchanged; Load still runs to refresh the view.
            if (LinesSelectedIndex >= 0 && LinesSelectedIndex < MaxLines && flags.NumberOfLines != LinesSelectedIndex + 1)
            {
                flags.NumberOfLines = LinesSelectedIndex + 1;
                Write(() => Settings.Set_settings_workoutProfiles_display_pages_flags(WorkoutProfile, PageIndex, flags));
            }
            Load();
        }

        /// <summary>
        /// Turns the page on or off as the on/off picker says (a page turned on shows at least one
        /// line); page 1 stays on.
        /// </summary>
        public void SetOnOff()
        {
            var flags = Settings.Get_settings_workoutProfiles_display_pages_flags(WorkoutProfile, PageIndex);
            bool on = OnOffIndex == 1;
            // Page 0 never changes, a negative picker index is ignored, and nothing is written or
            // reloaded when the state already matches.
            if (Page > 0 && OnOffIndex >= 0 && flags.Enabled != on)
            {
                flags.Enabled = on;
                // A page stored with zero lines gets one line when turned on or off, so Load never
                // shows it empty.
                flags.NumberOfLines = Math.Max(flags.NumberOfLines, 1);
                Write(() => Settings.Set_settings_workoutProfiles_display_pages_flags(WorkoutProfile, PageIndex, flags));
                Load();
            }
        }

        /// <summary>
        /// Chooses the line whose field the field list sets.
        /// </summary>
        public void SelectLineItem(int index)
        {
            // Only lines within the chosen count (LinesSelectedIndex is lines minus one) can be
            // edited; others are ignored without reloading.
            if (index >= 0 && index <= LinesSelectedIndex)
            {
                EditLineSelectedIndex = index;
                Load();
            }
        }

        private void SelectItem(TrainingPageModelItem item)
        {
            // Headers and rows with a negative Index are not actionable.
            if (item == null || item.HeaderType != 0 || item.Index < 0)
            {
                return;
            }
            if (item.CellType == SettingsCellType.Arrow)
            {
                // A page row's Index is its page number; the edited line returns to 0 because the
                // new page may have fewer lines.
                Page = item.Index;
                EditLineSelectedIndex = 0;
                Load();
                return;
            }
            // A field row writes its enum value into the line being edited of the current page.
            Write(() => Settings.Set_settings_workoutProfiles_display_pages_lineItems(WorkoutProfile, PageIndex, (DisplayPageLineIndex)EditLineSelectedIndex, (DisplayPageLineItem)item.Index));
            Load();
        }
    }
}
