using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using Cynovex.Code.ViewModels;
using Cynovex.DataAccessLayer;
using Cynovex.Utility.Watch;

namespace Cynovex
{
    /// <summary>
    /// Application helpers reached through the Instance singleton: the signed-in user, the restore
    /// mode of the watch, the app-update feed and the updates pop-up.
    /// </summary>
    public class TXUtilities
    {
        private static readonly XNamespace SparkleNs = "http://www.andymatuschak.org/xml-namespaces/sparkle";
        private static readonly TXUtilities instance = new TXUtilities();

        public static TXUtilities Instance
        {
            get { return instance; }
        }

        public static WatchType WatchType { get; set; }

        public string RestoreWatchMode { get; set; } = string.Empty;

        /// <summary>
        /// Whether a new app version exists, as the home screen checked on start or the last
        /// ShowUpdatesView call was told.
        /// </summary>
        public bool IsAppUpdateAvailable { get; set; }

        private TXUtilities()
        {
        }

        public bool IsUserLoggedIn()
        {
            try
            {
                IDBManagerService dbManager;
                return Mvx.TryResolve(out dbManager) && dbManager.GetCurrentUser() != null;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
                return false;
            }
        }

        public string GetCurrentUserName()
        {
            try
            {
                IDBManagerService dbManager;
                if (Mvx.TryResolve(out dbManager))
                {
                    var user = dbManager.GetCurrentUser();
                    if (user != null)
                    {
                        return string.IsNullOrWhiteSpace(user.UserName) ? user.Email : user.UserName;
                    }
                }
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Reads the appcast feed at url and returns the highest version it offers (each item's
        /// sparkle:version). Network and XML errors are thrown to the caller.
        /// </summary>
        public string GetLatestAppVersionMAC(string url)
        {
            string xml;
            using (var client = new HttpClient())
            {
                xml = client.GetStringAsync(url).Result;
            }
            var versions = new List<string>();
            foreach (var item in XDocument.Parse(xml).Descendants("item"))
            {
                var version = (string)item.Element(SparkleNs + "version");
                if (!string.IsNullOrWhiteSpace(version))
                {
                    versions.Add(version.Trim());
                }
            }
            if (versions.Count == 0)
            {
                throw new FormatException("No version in update feed " + url);
            }
            return versions.OrderBy(v => v, Comparer<string>.Create(CompareVersions)).Last();
        }

        /// <summary>
        /// Opens the updates sheet; the presenter builds UpdatesWindowController from "popup".
        /// </summary>
        public void ShowUpdatesView(bool isUpdateAvailable)
        {
            try
            {
                IsAppUpdateAvailable = isUpdateAvailable;
                var parameters = new Dictionary<string, string>
                {
                    { "popup", "UpdatesView" },
                    { "IsFromOnBoarding", (TIConstants.isFTSInProgress).ToString() }
                };
                var request = new MvxViewModelRequest { ViewModelType = typeof(UpdatesViewModel), ParameterValues = parameters };
                Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(request);
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Dotted versions compared number by number: "1.12.27" is before "2.1.0".
        /// </summary>
        public static int CompareVersions(string a, string b)
        {
            var pa = a.Split('.');
            var pb = b.Split('.');
            for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
            {
                int x, y;
                int.TryParse(i < pa.Length ? pa[i] : "0", out x);
                int.TryParse(i < pb.Length ? pb[i] : "0", out y);
                if (x != y)
                {
                    return x.CompareTo(y);
                }
            }
            return 0;
        }
    }
}
