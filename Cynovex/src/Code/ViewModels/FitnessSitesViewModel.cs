using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cynovex.Code.Model.DataLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The fitness sites as arrow rows saying whether each is connected. A site not connected
    /// opens its sign-in sheet; a connected one opens the screen to disconnect it or set its
    /// auto-upload.
    /// </summary>
    public class FitnessSitesViewModel : BaseViewModel
    {
        private ObservableCollection<SettingsModelItem> fitnessSitesItemSource;

        public FitnessSitesViewModel()
        {
            Title = AppResources.Fitness_Sites;
            try
            {
                var items = new ObservableCollection<SettingsModelItem>();
                foreach (var site in DBManager.GetFitnessSites() ?? new System.Collections.Generic.List<DBFitApplications>())
                {
                    var link = DBManager.GetUserApplicationByName(site.AppName);
                    bool connected = link != null && link.IsConnected;
                    items.Add(new SettingsModelItem
                    {
                        CellType = SettingsCellType.Arrow,
                        Title = string.Format(connected ? AppResources.fitness_site_connected : AppResources.fitness_site_not_connected, site.AppName),
                        SubTitle = site.AppName,
                        IsSelected = connected
                    });
                }
                FitnessSitesItemSource = items;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        public ObservableCollection<SettingsModelItem> FitnessSitesItemSource
        {
            get { return fitnessSitesItemSource; }
            set { SetProperty(ref fitnessSitesItemSource, value); }
        }

        public ICommand TableSelectionCommand
        {
            get { return new MvxCommand<SettingsModelItem>(SelectSite); }
        }

        private void SelectSite(SettingsModelItem item)
        {
            if (item == null)
            {
                return;
            }
            if (item.IsSelected)
            {
                ShowViewModel<ThirdPartyFitnessViewModel>();
            }
            else if (!Mvx.Resolve<INetworkService>().IsNetworkAvailable())
            {
                ToastMessage = AppResources.No_internet;
            }
            else
            {
                ShowViewModel<FitnessConnectionViewModel>(new { popup = "FitnessConnection", Name = item.SubTitle });
            }
        }
    }
}
