// Stand-in for Xamarin.Mac WebKit (legacy WebView): loads pages with HttpClient, following redirects one by one, and reports each URL to the frame-load delegate.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using AppKit;
using Foundation;

namespace WebKit
{
    public interface IWebFrameLoadDelegate { }

    public class WebDataSource : NSObject
    {
        public NSData Data { get; internal set; } = NSData.FromArray(Array.Empty<byte>());
    }

    public class WebFrame : NSObject
    {
        /// <summary>
        /// HttpClient does not follow redirects itself, so each 3xx hop, up to 20, is fetched and
        /// reported as finished; WebKit reports only the final page of a redirect chain as
        /// finished.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() });
        readonly WebView view;
        int generation;

        internal WebFrame(WebView view) { this.view = view; }

        public WebDataSource DataSource { get; } = new WebDataSource();

        public void StopLoading() => generation++;

        /// <summary>
        /// Fetches the URL off the main thread; each page of a redirect chain is reported on the main thread
        /// (MainFrameUrl set, then webView:didFinishLoadForFrame:). A URL that is neither http(s) nor file
        /// (an app callback scheme) is reported without being fetched.
        /// </summary>
        public void LoadRequest(NSUrlRequest request)
        {
            int mine = ++generation;
            var url = request?.Url?.AbsoluteString;
            Task.Run(async () =>
            {
                for (int hops = 0; url != null && hops < 20 && mine == generation; hops++)
                {
                    byte[] body = Array.Empty<byte>();
                    string next = null;
                    try
                    {
                        var uri = new Uri(url);
                        if (uri.IsFile)
                            body = File.ReadAllBytes(uri.LocalPath);
                        else if (uri.Scheme == "http" || uri.Scheme == "https")
                        {
                            using var response = await client.GetAsync(uri);
                            body = await response.Content.ReadAsByteArrayAsync();
                            if ((int)response.StatusCode / 100 == 3 && response.Headers.Location != null)
                                next = new Uri(uri, response.Headers.Location).ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed fetch is still reported as finished, with an empty body, where
                        // WebKit would report a failed load to the delegate.
                        Console.WriteLine("[web] " + url + ": " + ex.Message);
                    }
                    var current = url;
                    MainQueue.Post(() =>
                    {
                        if (mine != generation)
                            return;
                        view.MainFrameUrl = current;
                        DataSource.Data = NSData.FromArray(body);
                        view.ReportFinished(this);
                    }, 0);
                    url = next;
                }
            });
        }
    }

    public class WebView : NSView
    {
        protected internal WebView(IntPtr handle) : base(handle) { MainFrame = new WebFrame(this); }

        public IWebFrameLoadDelegate FrameLoadDelegate { get; set; }
        public WebFrame MainFrame { get; }
        public string MainFrameUrl { get; set; } = string.Empty;

        public void Close() => MainFrame.StopLoading();

        internal void ReportFinished(WebFrame frame)
        {
            var d = FrameLoadDelegate;
            var m = d?.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.GetCustomAttribute<ExportAttribute>()?.Selector == "webView:didFinishLoadForFrame:");
            m?.Invoke(d, new object[] { this, frame });
        }
    }
}
