// Stand-in for the Sparkle updater framework: CheckForUpdates reads the appcast named by SUFeedURL in
// Info.plist and prints its latest version beside this app's version. It installs nothing.
using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Xml.Linq;
using Foundation;

namespace Sparkle
{
    public class SUUpdater : NSObject
    {
        static SUUpdater _shared;

        public static SUUpdater SharedUpdater => _shared ??= new SUUpdater();

        /// <summary>
        /// The value is only stored here and no background checks are ever scheduled, whereas
        /// Sparkle runs scheduled checks while this is true.
        /// </summary>
        public bool AutomaticallyChecksForUpdates { get; set; } = true;

        public void CheckForUpdates(NSObject sender)
        {
            try
            {
                var feed = NSBundle.MainBundle.InfoDictionary?.ObjectForKey(new NSString("SUFeedURL"))?.ToString();
                if (string.IsNullOrEmpty(feed))
                {
                    Console.WriteLine("[sparkle] no SUFeedURL in Info.plist");
                    return;
                }
                string xml;
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                {
                    xml = client.GetStringAsync(feed).GetAwaiter().GetResult();
                }
                // sparkle:version, an element of the item.
                var versions = XDocument.Parse(xml).Descendants("item").Select(item =>
                    item.Descendants().Where(e => e.Name.LocalName == "version").Select(e => e.Value)
                        .FirstOrDefault()).Where(v => v != null).ToList();
                var latest = versions.OrderBy(v => Version.TryParse(v, out var parsed) ? parsed : new Version()).LastOrDefault();
                var current = Assembly.GetEntryAssembly()?.GetName().Version;
                Console.WriteLine("[sparkle] latest version " + (latest ?? "none") + ", this app " + current);
            }
            catch (Exception ex)
            {
                Console.WriteLine("[sparkle] update check failed: " + ex.Message);
            }
        }
    }
}
