/*
 * Base of the first-time setup pages, whose shared state is all static. That state is one UserInfo
 * of answers, built lazily from the signed-in user's row or overwritten from the watch's settings,
 * plus a stack of visited page types, a going-back flag and the owner's user id. Next pushes the
 * current page before navigating and Back pops it; ContinueOrStartSetup on the first page decides
 * whether that state is kept or reset. At the end, SaveSetupAsync writes the answers to the watch
 * settings and clock, to the watch's stored backup, to the local user row and to the server
 * profile.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cynovex.Code.Model.ServiceAccessLayer;
using Cynovex.Code.Utility;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings.Clock;
using Cynovex.Code.ViewModels.LaunchModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// A page of the first-time setup. The pages share one UserInfo (loaded from the signed-in
    /// user's row) and one history, so Back returns to the page the user came from, whatever
    /// branch of the chain was taken.
    /// </summary>
    public abstract class SetupStepViewModel : BaseViewModel
    {
        public const string WatchModel = "M087";
        /// <summary>
        /// LanguageNames and LanguageCodes are parallel arrays: UserInfo.LanguageIndex points into
        /// both, so they must keep the same order and length.
        /// </summary>
        public static readonly string[] LanguageNames = { "English", "Español", "Français", "Deutsch", "Italiano", "Português" };
        public static readonly string[] LanguageCodes = { "en", "es", "fr", "de", "it", "pt" };

        private static UserInfo current;
        private static readonly Stack<Type> history = new Stack<Type>();
        private static bool goingBack;
        /// <summary>
        /// Id of the user whose profile filled current; ContinueOrStartSetup compares it so that a
        /// different user never inherits another user's answers.
        /// </summary>
        private static string userId;

        /// <summary>
        /// The answers of the setup in progress; null starts again from the user's profile.
        /// Height is kept in cm.
        /// </summary>
        public static UserInfo CurrentUserInfo
        {
            get { return current ?? (current = LoadUserInfo()); }
            set { current = value; }
        }

        /// <summary>
        /// A new setup: answers from the profile again, and no page to go back to.
        /// </summary>
        public static void StartSetup()
        {
            current = null;
            history.Clear();
            // The clock offset and date return to the computer's clock and today, so a new setup
            // does not reuse a time entered before.
            WatchClockOffset = TimeSpan.Zero;
            WatchDate = DateTime.Now.Date;
        }

        /// <summary>
        /// The first page starts a new setup unless Back led to it during the same user's setup.
        /// </summary>
        protected static void ContinueOrStartSetup()
        {
            var user = Mvx.Resolve<Cynovex.DataAccessLayer.IDBManagerService>().GetCurrentUser();
            // State is kept only when Back led here, answers are already loaded and the same user
            // is still signed in; any other arrival, including one with no user signed in, resets
            // it.
            if (!goingBack || current == null || user == null || user.UserID != userId)
            {
                StartSetup();
            }
            // The flag is cleared so that a later plain arrival at this page starts over.
            goingBack = false;
        }

        /// <summary>
        /// Difference between the date and time the user set and the computer's clock.
        /// </summary>
        public static TimeSpan WatchClockOffset { get; set; }
        public static DateTime WatchDate { get; set; } = DateTime.Now.Date;

        public UserInfo Item
        {
            get { return CurrentUserInfo; }
        }

        public IMvxCommand GoCommand
        {
            get { return new MvxCommand(Go); }
        }

        public IMvxCommand BackCommand
        {
            get { return new MvxCommand(Back); }
        }

        public IMvxCommand ShowInfoCommand
        {
            get { return new MvxCommand(() => ShowViewModel<InfoViewModel>(new { popup = "InfoView" })); }
        }

        protected abstract void Go();

        protected void Next<TViewModel>() where TViewModel : IMvxViewModel
        {
            // The page type is pushed before navigating so Back can return to exactly this page;
            // clearing goingBack marks forward travel.
            history.Push(GetType());
            goingBack = false;
            ShowViewModel<TViewModel>();
        }

        /// <summary>
        /// On to taking the settings of another of the user's watches when the server keeps any,
        /// else to naming the watch.
        /// </summary>
        protected async Task NextForNewWatchAsync()
        {
            // The server is asked every time, so the branch follows the watches it keeps at that
            // moment.
            if ((await NewWatchViewModel.GetOtherWatchesAsync(WebService)).Count > 0)
            {
                Next<NewWatchViewModel>();
            }
            else
            {
                Next<NameWatchViewModel>();
            }
        }

        protected virtual void Back()
        {
            // Fallback order: the previous setup page first, then Home when the user's setup is
            // done, otherwise Logout, which also happens when no user is signed in.
            if (history.Count > 0)
            {
                // goingBack tells the first page, through ContinueOrStartSetup, to keep the
                // answers it had.
                goingBack = true;
                ShowViewModel(history.Pop());
            }
            else if (DBManager.GetCurrentUser()?.IsSetupDone == true)
            {
                ShowViewModel<HomeViewModel>();
            }
            else
            {
                Logout();
            }
        }

        protected static ISettingsFileManager Settings
        {
            get { return Mvx.Resolve<ISettingsFileManager>(); }
        }

        protected static bool IsImperialHeight(UserInfo info)
        {
            // With user-defined units the height follows the speed unit; anything other than
            // Metric counts as imperial.
            var unit = info.UserUnits == UserInfo.Unit.UserDefined ? info.SpeedUnits : info.UserUnits;
            return unit != UserInfo.Unit.Metric;
        }

        /// <summary>
        /// The user's profile as the database holds it (the server's copy after sign-in).
        /// </summary>
        public static UserInfo LoadUserInfo()
        {
            // 170 cm is the height used when there is no user or when the stored height lies
            // outside the range the height page accepts.
            var info = new UserInfo { Height = 170 };
            try
            {
                var user = Mvx.Resolve<Cynovex.DataAccessLayer.IDBManagerService>().GetCurrentUser();
                // userId is recorded as null when no user is signed in.
                userId = user == null ? null : user.UserID;
                if (user != null)
                {
                    // IndexOf returns -1 for a code not in LanguageCodes, and Math.Max turns that
                    // into 0, the first language; a null code is read as "en".
                    info.LanguageIndex = Math.Max(0, Array.IndexOf(LanguageCodes, user.Language ?? "en"));
                    info.Gender = (Gender)user.Gender;
                    info.BirthDate = user.BirthDate ?? info.BirthDate;
                    // A stored height of 99.6 or 250.4 is refused and 170 kept; an in-range 172.6
                    // is rounded to 173.
                    info.Height = user.Height >= TallViewModel.MinHeightCm && user.Height <= TallViewModel.MaxHeightCm ? (int)Math.Round(user.Height) : info.Height;
                    info.UserUnits = (UserInfo.Unit)user.Units;
                    info.SpeedUnits = (UserInfo.Unit)user.CustomSpeedUnit;
                    info.ElevationUnits = (UserInfo.Unit)user.CustomElevationUnit;
                    info.UserTimeFormat = (UserInfo.TimeFormat)user.TimeFormat;
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(typeof(SetupStepViewModel).Name + ex.StackTrace + ex.ToString());
            }
            return info;
        }

        /// <summary>
        /// Takes the answers from the settings image loaded from the watch (kept or copied settings).
        /// </summary>
        protected static void LoadUserInfoFromWatch()
        {
            try
            {
                var s = Settings;
                var info = CurrentUserInfo;
                int language = s.Get_settings_globalflags_languageindex();
                // A language index past the end of LanguageNames falls back to 0.
                info.LanguageIndex = language < LanguageNames.Length ? language : 0;
                info.SpeedUnits = s.Get_settings_globalflags_speedunits() == (int)SystemUnits.SYSTEM_UNITS_STANDARD ? UserInfo.Unit.Imperial : UserInfo.Unit.Metric;
                info.ElevationUnits = s.Get_settings_globalflags_altitudeunits() == (int)SystemUnits.SYSTEM_UNITS_STANDARD ? UserInfo.Unit.Imperial : UserInfo.Unit.Metric;
                // When the speed and altitude units are equal, the whole profile takes that unit;
                // when they differ, the profile is UserDefined and keeps both.
                info.UserUnits = info.SpeedUnits == info.ElevationUnits ? info.SpeedUnits : UserInfo.Unit.UserDefined;
                info.Gender = s.Get_settings_user_flags_gender();
                info.BirthDate = s.Get_settings_user_birthDate();
                int height = s.Get_settings_user_height();
                // A height stored in inches is converted to cm, so 67 in becomes 170 cm; a metric
                // height is taken as it is.
                info.Height = s.Get_settings_user_flags_Height_Units() == SystemUnits.SYSTEM_UNITS_STANDARD ? (int)Math.Round(height * 2.54) : height;
                // Any time-format value other than the 24-hour one is read as 12-hour.
                info.UserTimeFormat = s.Get_settings_globalflags_timeformat() == (int)UserInfo.TimeFormat.TwentyFourHour ? UserInfo.TimeFormat.TwentyFourHour : UserInfo.TimeFormat.Meridiem;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(typeof(SetupStepViewModel).Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Writes the answers into the watch's settings (marking its setup done) and its clock,
        /// and into the user's profile here and on the server.
        /// </summary>
        protected async Task<bool> SaveSetupAsync()
        {
            var info = CurrentUserInfo;
            bool saved = false;
            try
            {
                var s = Settings;
                // With UserDefined units, speed and elevation come from their own answers;
                // otherwise both follow the profile's unit. Each is then mapped to the watch's
                // metric or standard value.
                int speed = info.UserUnits == UserInfo.Unit.UserDefined ? (int)info.SpeedUnits : (int)info.UserUnits;
                int elevation = info.UserUnits == UserInfo.Unit.UserDefined ? (int)info.ElevationUnits : (int)info.UserUnits;
                speed = speed == (int)UserInfo.Unit.Metric ? (int)SystemUnits.SYSTEM_UNITS_METRIC : (int)SystemUnits.SYSTEM_UNITS_STANDARD;
                elevation = elevation == (int)UserInfo.Unit.Metric ? (int)SystemUnits.SYSTEM_UNITS_METRIC : (int)SystemUnits.SYSTEM_UNITS_STANDARD;
                s.Set_settings_globalflags_languageindex(info.LanguageIndex);
                s.Set_settings_globalflags_systemunits(speed);
                // Distance, pace, speed and the system unit all follow the speed answer, and so
                // does the weight unit below.
                s.Set_settings_globalflags_distanceunits(speed);
                s.Set_settings_globalflags_paceunits(speed);
                s.Set_settings_globalflags_speedunits(speed);
                s.Set_settings_globalflags_altitudeunits(elevation);
                s.Set_settings_user_flags_Height_Units(IsImperialHeight(info) ? SystemUnits.SYSTEM_UNITS_STANDARD : SystemUnits.SYSTEM_UNITS_METRIC);
                s.Set_settings_user_flags_Weight_Units((SystemUnits)speed);
                s.Set_settings_user_flags_gender(info.Gender);
                s.Set_settings_user_birthDate(info.BirthDate);
                // The height is always passed in cm with the metric flag; only the display unit
                // set above follows the user's choice.
                s.Set_settings_user_height(info.Height, SystemUnits.SYSTEM_UNITS_METRIC);
                s.Set_settings_globalflags_timeformat((int)info.UserTimeFormat);
                var fileManager = Mvx.Resolve<IFileManager>();
                // The watch clock is set to the computer's time plus the offset the user chose,
                // and the time file is then sent to the watch's SYSTEM folder.
                fileManager.WriteTime(DateTime.Now + WatchClockOffset);
                fileManager.TransferFileToMTP(ClockSettingsDateTimeViewModel.TimeFileName, WatchFolders.SYSTEM.ToString());
                saved = SettingsManagerValueSetter.SaveWatchSettings(true);
                var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                var dbWatch = watch == null ? null : DBManager.GetWatchByWatchID(watch.WatchUniquID);
                // The watch's settings file is stored as the database backup only when the save
                // succeeded and the connected watch has a row.
                if (saved && dbWatch != null)
                {
                    dbWatch.SettingsBackup = watch.SettingsFile;
                    DBManager.SaveWatch(dbWatch);
                }
                if (saved)
                {
                    SyncWatchSettings();
                }
                // The profile is written locally and to the server even when the watch save
                // failed; a server failure is only logged.
                var user = DBManager.GetCurrentUser();
                if (user != null)
                {
                    user.Language = LanguageCodes[info.LanguageIndex];
                    user.Units = (int)info.UserUnits;
                    user.CustomSpeedUnit = (int)info.SpeedUnits;
                    user.CustomElevationUnit = (int)info.ElevationUnits;
                    user.Gender = (int)info.Gender;
                    user.BirthDate = info.BirthDate;
                    user.Height = info.Height;
                    user.TimeFormat = (int)info.UserTimeFormat;
                    DBManager.SaveUser(user);
                }
                var result = await WebService.SaveProfileAsync(new WebUserProfile
                {
                    Language = LanguageCodes[info.LanguageIndex],
                    Units = (int)info.UserUnits,
                    CustomSpeedUnit = (int)info.SpeedUnits,
                    CustomElevationUnit = (int)info.ElevationUnits,
                    Gender = (int)info.Gender,
                    BirthDate = info.BirthDate,
                    Height = info.Height,
                    TimeFormat = (int)info.UserTimeFormat
                });
                if (!result.Success)
                {
                    Mvx.Resolve<ILoggerService>().Debug(GetType().Name + " profile: " + result.Message);
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            // The result reflects only the watch save: an exception raised after saved became true
            // still returns true, and one raised before that returns false.
            return saved;
        }
    }
}
