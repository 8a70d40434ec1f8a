/*
 * Backs the desktop settings table built from the stored DBPCSettings. It has two switch cells, a
 * read-only language cell and an update-check cell. Each switch's SelectionCommand runs Save,
 * which compares the stored values with the cells. For a launch option that changed, it calls the
 * help service, then stores both values. Table taps are forwarded to the tapped cell's own
 * command.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using Cynovex.Code.Model.DataLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The desktop app's settings (DBPCSettings): open the app when a watch is connected (the
    /// launch agent) or when the computer starts (the login item), the language, and a way to
    /// check for updates. A toggle is stored and applied at once.
    /// </summary>
    public class PCSettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// The one settings object read at construction; Save mutates and stores this same instance
        /// every time.
        /// </summary>
        private readonly DBPCSettings settings;
        private readonly SettingsModelItem launchOnPlugin;
        private readonly SettingsModelItem launchOnStart;

        public PCSettingsViewModel()
        {
            Title = AppResources.PC_Settings;
            settings = DBManager.GetCurrentPCSettings();
            launchOnPlugin = new SettingsModelItem { CellType = SettingsCellType.Switch, Title = AppResources.launch_on_watch_connect, IsSelected = settings.AutoLaunchWhenWatchConnected };
            launchOnPlugin.SelectionCommand = new MvxCommand(Save);
            launchOnStart = new SettingsModelItem { CellType = SettingsCellType.Switch, Title = AppResources.launch_at_login, IsSelected = settings.AutoLaunchWhenComputerStarts };
            launchOnStart.SelectionCommand = new MvxCommand(Save);
            SettingsItemSource = new ObservableCollection<SettingsModelItem>
            {
                launchOnPlugin,
                launchOnStart,
                new SettingsModelItem { CellType = SettingsCellType.NoSelectText, Title = AppResources.language, SubTitle = LanguageName(settings.Language) },
                new SettingsModelItem { CellType = SettingsCellType.Arrow, Title = AppResources.Check_for_Updates, SelectionCommand = new MvxCommand(CheckForUpdates) }
            };
        }

        public ObservableCollection<SettingsModelItem> SettingsItemSource { get; private set; }

        public ICommand TableSelectionCommand
        {
            // Uses null-conditional calls, so a cell without a command, like the language one, is
            // ignored.
            get { return new MvxCommand<SettingsModelItem>(item => item?.SelectionCommand?.Execute()); }
        }

        public IMvxCommand SaveCommand
        {
            get { return new MvxCommand(Save); }
        }

        /// <summary>
        /// Runs after a switch cell wrote its new state into its item: stores the settings and
        /// applies a changed launch option.
        /// </summary>
        private void Save()
        {
            try
            {
                var help = Mvx.Resolve<ICynovexHelpService>();
                // This comparison must run before the assignments below overwrite the stored
                // values; otherwise a change would never be seen.
                if (settings.AutoLaunchWhenWatchConnected != launchOnPlugin.IsSelected)
                {
                    // Called only when the value changed, so saving an unchanged switch does not
                    // touch the launch setting.
                    help.UpdateLaunchOnPlugin(launchOnPlugin.IsSelected);
                }
                if (settings.AutoLaunchWhenComputerStarts != launchOnStart.IsSelected)
                {
                    help.UpdateLaunchOnRestart(launchOnStart.IsSelected);
                }
                settings.AutoLaunchWhenWatchConnected = launchOnPlugin.IsSelected;
                settings.AutoLaunchWhenComputerStarts = launchOnStart.IsSelected;
                // If either help call throws, this save is skipped and the exception only logged.
                DBManager.SavePCSettings(settings);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        private static string LanguageName(string code)
        {
            try
            {
                // A null or empty code shows "-". A known code shows its native name, for example
                // "de" gives "Deutsch".
                return string.IsNullOrEmpty(code) ? "-" : new CultureInfo(code).NativeName;
            }
            catch (CultureNotFoundException)
            {
                // An unknown culture code is shown as it stands.
                return code;
            }
        }

        private void CheckForUpdates()
        {
            if (TIConstants.IsUpdateInProgress)
            {
                // A running update blocks a new check; the user only gets an alert.
                ShowAlert(AppResources.updates_in_Progress);
                return;
            }
            // The view is told whether a desktop update is available.
            ShowUpdatesView(Mvx.Resolve<ICynovexHelpService>().IsPCAppUpdateAvailable());
        }
    }
}
