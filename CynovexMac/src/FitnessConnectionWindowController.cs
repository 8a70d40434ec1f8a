/*
 * Runs an in-window OAuth sign-in for one fitness service and hands the resulting PIN, code or
 * verifier to FitnessConnectionViewModel. WindowDidLoad builds the view model from the service
 * name, deletes that service's cookies and, on a background task, picks a path by the app URL.
 * Twitter and Endomondo first fetch a request token and then load the authorize page; any other
 * URL is loaded directly, always on the main thread. FinishedLoad inspects each finished load and
 * executes FitnessConnectedCommand with the extracted value, or with an empty string on failure,
 * while Cancel detaches the web view and runs CancelCommand.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Foundation;
using AppKit;
using ObjCRuntime;
using System.Threading.Tasks;
using Cynovex.Code.ViewModels;
using WebKit;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.Model.DataLayer;
using TwitterUtil;
using MvvmCross.Platform;
using Cynovex.DataAccessLayer;

namespace CynoVex.Mac
{
	[Register("FitnessConnectionWindowController")]
	public partial class FitnessConnectionWindowController : BaseWindowController, IWebFrameLoadDelegate
	{
		#region Computed properties
		/// <summary>
		/// Record fetched from the database by FitnessName in WindowDidLoad. HandleTwitter reads
		/// its ClientId and ClientSecret, while every URL check uses the view model's own
		/// FitApplication instead.
		/// </summary>
		public DBFitApplications FitApplication
		{
			get;
			set;
		}

		public new FitnessConnectionWindow Window 
		{ 
			get 
			{ 
				return (FitnessConnectionWindow)base.Window; 
			} 
		}
		#endregion

		#region Fields 
		FitnessConnectionViewModel currentViewModel;
		IDBManagerService dbService;
		String FitnessName;
		IWebRequestBuilder webRequestBuilder;
		/// <summary>
		/// Set once the first code or verifier has been sent, so later loads of the callback page
		/// do not execute FitnessConnectedCommand again. Nothing resets it.
		/// </summary>
		bool IsFitnessCommandCalled;
		#endregion

		#region Constructors

		public FitnessConnectionWindowController (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public FitnessConnectionWindowController (NSCoder coder) : base (coder)
		{
		}

		/// <summary>
		/// Constructor used to open the window for a named service; the name is held until
		/// WindowDidLoad builds the view model from it.
		/// </summary>
		public FitnessConnectionWindowController (string name) : base ("FitnessConnectionWindow")
		{
			FitnessName = name;
		}
		#endregion

		/// <summary>
		/// The window loads.
		/// </summary>
		public override void WindowDidLoad ()
		{
			try {
				this.currentViewModel = new FitnessConnectionViewModel (this.FitnessName);
				// baseViewModel is assigned before base.WindowDidLoad runs, the same order
				// WorkoutsCompareWindowController follows.
				baseViewModel = currentViewModel;
				base.WindowDidLoad ();

				dbService = Mvx.Resolve<IDBManagerService> ();
				FitApplication = this.dbService.GetFitnessByName (this.FitnessName);
				webRequestBuilder = Mvx.Resolve<TwitterUtil.IWebRequestBuilder> ();
				// The spinner runs from here until FinishedLoad stops it on the first completed
				// frame load.
				progressView.StartAnimation(this);

				cancelButton.Activated += CancelButton_Activated;
				cancelButton.Title = Cynovex.AppResources.Cancel;
				saveButton.Title = Cynovex.AppResources.authorize_twitter;

				webView.WantsLayer = true;
				webView.Layer.BorderWidth = 1.0f;
				webView.Layer.BorderColor = Mac_Utility.GetColorFromHex ("#747474").CGColor;

				this.webView.FrameLoadDelegate = this;
				Mac_Utility.SetButtonTitleColor(cancelButton, NSColor.White);
				Mac_Utility.SetButtonTitleColor(saveButton, NSColor.White);

				// Cookies whose domain contains the app name, ignoring case, are deleted so the
				// service's sign-in page does not reuse an earlier session.
				foreach (var cookie in NSHttpCookieStorage.SharedStorage.Cookies) {
					if (cookie.Domain.Contains (this.currentViewModel.FitApplication.AppName, StringComparison.OrdinalIgnoreCase)) {
						NSHttpCookieStorage.SharedStorage.DeleteCookie (cookie);
					}
				}



				// A zero width together with Hidden takes the save button out of the layout; the
				// flow advances only through page loads.
				this.saveButtonWidthConstraint.Constant = 0.0f;
				this.saveButton.Hidden = true;

				// Token requests run off the main thread. The URL checks are case-sensitive, and a
				// URL containing both names takes the Twitter path.
				Task.Run (() => {
					if (this.currentViewModel.FitApplication.AppUrl.Contains ("twitter")) 
					{
						this.HandleTwitter ();
					} 
					else if (this.currentViewModel.FitApplication.AppUrl.Contains ("endomondo")) 
					{
						this.HandleEndomondo ();
					} else 
					{
						this.InvokeOnMainThread (() => {
							this.webView.MainFrame.LoadRequest (new NSUrlRequest (new NSUrl (this.currentViewModel.FitApplication.AppUrl)));
						});
					}
				});
			} catch (Exception ex) {
				Mvx.Resolve<Cynovex.ILoggerService>().Debug (this.GetType().Name + ex.StackTrace + ex.ToString ());
			}
		}
		# region Private Methods
		private void HandleEndomondo()
		{
			try 
			{
				// The request type and the fetched token are stored in static members of
				// TwitterUtil classes, not in this controller.
				TwitterUtil.WebRequestBuilder.RequestType = TwitterUtil.OAuthRequestType.MapMyFitness;
				TwitterUtil.EndomondoDetails.EndomondoRequestToken = this.webRequestBuilder.GetRequestTokenforEndomondo(TwitterUtil.EndomondoDetails.consumerKey, TwitterUtil.EndomondoDetails.consumerSecret, TwitterUtil.EndomondoDetails.callbackAddy);

				// The authorize URL carries the token just obtained. Loading is marshalled to the
				// main thread because this method runs on the background task.
				var target = "https://www.endomondo.com/oauth/authorize?oauth_token=" + TwitterUtil.EndomondoDetails.EndomondoRequestToken.Token;
				this.InvokeOnMainThread (() => {
					this.webView.MainFrame.LoadRequest (new NSUrlRequest (new NSUrl (target)));
				});
			} 
			catch (System.ComponentModel.Win32Exception win32ex) {
				// Only this error code is logged; any failure tells the view model, as in
				// HandleTwitter.
				if (win32ex.ErrorCode == -2147467259) {
					Mvx.Resolve<Cynovex.ILoggerService>().Debug ("Exception in HandleEndomondo");
				} 
				this.currentViewModel.FitnessConnectedCommand.Execute (String.Empty);
			} 
			catch (Exception ex) 
			{
				Mvx.Resolve<Cynovex.ILoggerService>().Debug ("Exception in HandleEndomondo :" + ex.Message);
				this.currentViewModel.FitnessConnectedCommand.Execute (String.Empty);
			}
		}

		void HandleTwitter()
		{
			// The request type is set outside the try, so it changes even when fetching the token
			// fails.
			TwitterUtil.WebRequestBuilder.RequestType = TwitterUtil.OAuthRequestType.Twitter;
			// A failure to get the request token is caught by the handlers below, which tell the
			// view model.
			try 
			{
				// The client id and secret come from the database record, while the callback
				// address is a static value of TwitterStuff.
				TwitterUtil.TwitterStuff.TwitterRequestToken = this.webRequestBuilder.GetRequestToken(this.FitApplication.ClientId, FitApplication.ClientSecret, TwitterUtil.TwitterStuff.callbackAddy);

				var target = "https://twitter.com/oauth/authenticate?oauth_token=" + TwitterUtil.TwitterStuff.TwitterRequestToken.Token;

				this.InvokeOnMainThread (() => {
					this.webView.MainFrame.LoadRequest (new NSUrlRequest (new NSUrl (target)));
				});
			} 
			catch (Win32Exception) 
			{
				Mvx.Resolve<Cynovex.ILoggerService>().Debug ("Exception in HandleTwitter");
				this.currentViewModel.FitnessConnectedCommand.Execute (String.Empty);
			}
			catch (Exception) 
			{
				Mvx.Resolve<Cynovex.ILoggerService>().Debug ("Exception in HandleTwitter");
				this.currentViewModel.FitnessConnectedCommand.Execute (String.Empty);
			}
		}
		#endregion

		#region IWebFrameLoadDelegate implementation
		/// <summary>
		/// Called for each frame that finishes loading, so these checks may run several times as
		/// the sign-in pages redirect.
		/// </summary>
		[Export("webView:didFinishLoadForFrame:")]
		public void FinishedLoad(WebView sender, WebFrame forFrame)
		{
			try {
				progressView.StopAnimation(this);
				Mvx.Resolve<Cynovex.ILoggerService> ().Debug ("Url is:" + this.webView.MainFrameUrl);
				if (this.currentViewModel.FitApplication.AppUrl.Contains ("twitter")) {
					// For Twitter, the PIN is read from the page content, not from the URL.
					var results = this.webView.MainFrame.DataSource.Data.ToString ();
					if (results.Contains ("oauth_pin")) {
						// The start index skips the five characters of "<code" plus one more, and
						// seven characters are taken. For "<code>1234567</code>" this gives
						// "1234567", which is sent only if it parses as an integer.
						var oAuth = results.Substring (results.IndexOf ("<code", StringComparison.Ordinal) + 6, 7);
						int parsedCode;

						if (Int32.TryParse (oAuth, out parsedCode)) {
							progressView.StartAnimation(this);
							this.currentViewModel.FitnessConnectedCommand.Execute (oAuth);
						}
					}
				} 
				else 
				{
					// For every other service, all text after the first "code=" in the URL is
					// sent, so "cb?code=ab12" yields "ab12".
					if (this.webView.MainFrameUrl.Contains ("code=")) {
						if (!IsFitnessCommandCalled) {
							IsFitnessCommandCalled = true;
							var oauth = this.webView.MainFrameUrl.Split (new string[]{ "code=" }, StringSplitOptions.None) [1];
							progressView.StartAnimation(this);
							this.currentViewModel.FitnessConnectedCommand.Execute (oauth);
						}
					}

					var url = this.webView.MainFrameUrl;

					// This check runs on the same load right after the code check, but the shared
					// flag lets only the first match through.
					if (url.Contains ("verifier") && !IsFitnessCommandCalled) {
						IsFitnessCommandCalled = true;
						progressView.StartAnimation(this);
						// The start is the index of "oauth_verifier" plus 15, the name and its
						// "="; the length is the rest of the URL, up to a following parameter. For
						// "a?oauth_verifier=XYZ", index 2 gives start 17 and length 3, "XYZ".
						this.currentViewModel.FitnessConnectedCommand.Execute (url.Substring (url.IndexOf ("oauth_verifier") + 1 + 14, url.Length - (url.IndexOf ("oauth_verifier") + 1 + 15) + 1).Split ('&') [0]);
					} 
				}
			} 
			catch (Exception) 
			{
				// Any failure stops the spinner and sends an empty string, the same signal the
				// token handlers send.
				progressView.StopAnimation(this);
				Mvx.Resolve<Cynovex.ILoggerService>().Debug ("Exception in webView:didFinishLoadForFrame:");
				this.currentViewModel.FitnessConnectedCommand.Execute (String.Empty);
			}
		}
		#endregion

		/// <summary>
		/// The delegate is detached first, so stopping and closing the web view no longer reach
		/// FinishedLoad. Only then does the view model's CancelCommand run.
		/// </summary>
		void CancelButton_Activated(object sender, EventArgs e)
		{
			this.webView.FrameLoadDelegate = null;
			this.webView.MainFrameUrl = string.Empty;
			this.webView.MainFrame.StopLoading ();
			webView.Close ();
			this.currentViewModel.CancelCommand.Execute ();
		}
	}
}
