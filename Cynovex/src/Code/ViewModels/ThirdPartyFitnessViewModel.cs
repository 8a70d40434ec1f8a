/*
 * Lists the fitness sites known to the local database, with each one's connection and auto-upload
 * state for the current user. Rows are built once in LoadSites. After that, when a connected row
 * raises a change of IsAutoUploadOn, the new value is written straight to the user's link for that
 * site; turning it on also starts an upload job. Connect opens a sign-in popup, and Disconnect
 * deletes the link locally.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Windows.Input;
using Cynovex.Code.Model.DataLayer;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The fitness sites with a Connect/Disconnect button and, once connected, an auto-upload
    /// toggle each. Connect opens the site's sign-in sheet; the toggle is stored at once.
    /// </summary>
    public class ThirdPartyFitnessViewModel : BaseViewModel
    {
        private ObservableCollection<FitnessModelItem> fitnessSitesItemSource;

        public ThirdPartyFitnessViewModel()
        {
            Title = AppResources.Fitness_Sites;
            LoadSites();
        }

        public ObservableCollection<FitnessModelItem> FitnessSitesItemSource
        {
            get { return fitnessSitesItemSource; }
            set { SetProperty(ref fitnessSitesItemSource, value); }
        }

        public ICommand BackCommand
        {
            get { return new MvxCommand(() => ShowViewModel<FitnessSitesViewModel>()); }
        }

        /// <summary>
        /// One row a site of DBFitApplications, with the current user's link to it.
        /// </summary>
        public void LoadSites()
        {
            try
            {
                var items = new ObservableCollection<FitnessModelItem>();
                // A null list from the database is treated as no sites.
                foreach (var site in DBManager.GetFitnessSites() ?? new System.Collections.Generic.List<DBFitApplications>())
                {
                    // Sites are matched to the user's links by AppName.
                    var link = DBManager.GetUserApplicationByName(site.AppName);
                    var item = new FitnessModelItem
                    {
                        AppName = site.AppName,
                        Title = site.AppName,
                        ImageName = site.AppName.ToLowerInvariant(),
                        AutoUploadTitle = AppResources.auto_upload,
                        SelectionCommand = new MvxCommand<FitnessModelItem>(ConnectOrDisconnect),
                        AutoUploadSelectionCommand = new MvxCommand<FitnessModelItem>(ToggleAutoUpload)
                    };
                    // State is set before the change handler is attached, so building the rows
                    // never writes back to the database or starts an upload.
                    SetConnected(item, link != null && link.IsConnected, link != null && link.IsAutoUpload);
                    item.PropertyChanged += Item_PropertyChanged;
                    items.Add(item);
                }
                // The collection is assigned only after all rows are built, so an exception leaves
                // the previous list in place.
                FitnessSitesItemSource = items;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Stores the auto-upload choice of every site this screen shows as connected (a site
        /// connected since, on another screen, keeps its own).
        /// </summary>
        public void Save()
        {
            if (FitnessSitesItemSource == null)
            {
                return;
            }
            // Only rows shown as connected are saved; SaveAutoUpload also skips sites whose stored
            // link is gone or disconnected.
            foreach (var item in FitnessSitesItemSource.Where(i => i.IsConnected))
            {
                SaveAutoUpload(item);
            }
        }

        private static void SetConnected(FitnessModelItem item, bool connected, bool autoUpload)
        {
            // Auto-upload shows as on only for a connected site, whatever the stored flag says.
            item.IsAutoUploadOn = connected && autoUpload;
            item.ConnectButtonTitle = connected ? AppResources.Disconnect : AppResources.Connect;
            item.IsConnected = connected;
        }

        private void ConnectOrDisconnect(FitnessModelItem item)
        {
            try
            {
                if (item == null)
                {
                    return;
                }
                if (item.IsConnected)
                {
                    // Disconnecting needs no network, since only the local link is deleted.
                    DBManager.DeleteUserApplication(item.AppName);
                    SetConnected(item, false, false);
                }
                else if (!Mvx.Resolve<INetworkService>().IsNetworkAvailable())
                {
                    ToastMessage = AppResources.No_internet;
                }
                else
                {
                    // The row is not updated here; the popup receives only the site name.
                    ShowViewModel<FitnessConnectionViewModel>(new { popup = "FitnessConnection", Name = item.AppName });
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// A click flips the toggle; the button's own state, written back after, has the last word.
        /// </summary>
        private void ToggleAutoUpload(FitnessModelItem item)
        {
            // A click on a disconnected row does nothing; on a connected row the flip goes through
            // the item's change event, which saves it.
            if (item != null && item.IsConnected)
            {
                item.IsAutoUploadOn = !item.IsAutoUploadOn;
            }
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = sender as FitnessModelItem;
            // Only the auto-upload flag of a connected row is acted on; other property changes are
            // ignored.
            if (e.PropertyName == "IsAutoUploadOn" && item != null && item.IsConnected)
            {
                SaveAutoUpload(item);
                if (item.IsAutoUploadOn)
                {
                    // Turning auto-upload on starts an upload job at once; turning it off only
                    // saves the choice.
                    Mvx.Resolve<IThirdPartyUploadService>().DoJob();
                }
            }
        }

        private void SaveAutoUpload(FitnessModelItem item)
        {
            try
            {
                var link = DBManager.GetUserApplicationByName(item.AppName);
                // The link is written only when it exists, is connected and differs from the row,
                // so saving the same value again does no database write.
                if (link != null && link.IsConnected && link.IsAutoUpload != item.IsAutoUploadOn)
                {
                    link.IsAutoUpload = item.IsAutoUploadOn;
                    DBManager.SaveUserApplication(link);
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
    }
}
