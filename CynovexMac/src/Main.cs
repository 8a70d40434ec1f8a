/*
 * Starts the macOS application by trying to load the Sparkle framework bundled beside the
 * executable, then handing control to the Cocoa event loop. Setup is the MvvmCross bootstrap: it
 * registers the platform and shared service implementations as singletons, creates the shared App,
 * and supplies DebugTrace as the trace sink.
 */
using AppKit;
using System;
using System.IO;
using System.Reflection;
using MvvmCross.Mac.Platform;
using MvvmCross.Mac.Views.Presenters;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.Messenger;

namespace CynoVex.Mac
{
    static class MainClass
    {
        /// <summary>
        /// Finds the folder holding the running assembly by converting its CodeBase URI into a
        /// local file path.
        /// </summary>
        private static string GetCurrentExecutingDirectory()
        {
            return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        }

        static void Main(string[] args)
        {
            // The path points at the Sparkle binary inside a Sparkle.framework folder next to the
            // assembly.
            string frameworkPath = Path.Combine(GetCurrentExecutingDirectory(), "Sparkle.framework", "Sparkle");
            // dlopen returns a null handle when loading fails; the app only writes to standard
            // error and keeps starting.
            if (ObjCRuntime.Dlfcn.dlopen(frameworkPath, 0) == IntPtr.Zero)
            {
                Console.Error.WriteLine("Unable to load the Sparkle library.");
            }

            // Init must run before Main, which runs the Cocoa event loop and does not return until
            // the application ends.
            NSApplication.Init();
            NSApplication.Main(args);
        }
    }

    public class Setup : MvxMacSetup
    {
        public Setup(MvxApplicationDelegate applicationDelegate, MvxMacViewPresenter presenter)
        : base(applicationDelegate, presenter)
        {
        }

        /// <summary>
        /// Each RegisterSingleton call takes a factory, so the instance is built when the interface
        /// is first resolved and then shared. These registrations must be in place before the App
        /// or its view models resolve these interfaces.
        /// </summary>
        protected override MvvmCross.Core.ViewModels.IMvxApplication CreateApp()
        {
            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.INetworkService>(() => { return new Mac_NetworkService(); });
            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.Localize.ILocalize>(() => { return new Mac_Localize(); });
            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.ICynovexHelpService>(() => { return new Mac_CynovexHelp(); });

            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.DataAccessLayer.ISQLite>(() => { return new Mac_SQLite(); });

            MvvmCross.Platform.Mvx.RegisterSingleton<FitShared.IFitManager>(() => { return new FitShared.FitManager(); });
            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.FileIO.ISettingsManager>(() => { return new Cynovex.FileIO.SettingsManager(); });
            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.Code.Model.ServiceAccessLayer.IFileManager>(() => { return new CynoVex.Mac.Code.Utility.FileManager(); });

            MvvmCross.Platform.Mvx.RegisterSingleton<MvvmCross.Plugins.Messenger.IMvxMessenger>(() => { return new MvvmCross.Plugins.Messenger.MvxMessengerHub(); });
            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.Code.Model.BackgroundJobsLayer.ITIUnsyncedUploaderService>(() => { return new Cynovex.Code.Model.BackgroundJobsLayer.TIUnsyncedUploader(); });
            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.ITiFitParserService>(() => { return new Cynovex.TIFitParser(); });
            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.Code.Model.ServiceAccessLayer.IGPSFileManagerService>(() => { return new CynoVex.Windows.Code.Utility.GPSFileManagerService(); });
            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.Code.Model.ServiceAccessLayer.IFileManager>(() => { return new CynoVex.Mac.Code.Utility.FileManager(); });
            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.ILoggerService>(() => { return new CynoVex.Code.Utility.LoggerService(); });
            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.ISettingsFileManager>(() => { return new SettingsFileManager(); });
            MvvmCross.Platform.Mvx.RegisterSingleton<TwitterUtil.IWebRequestBuilder>(() => { return new TwitterUtil.WebRequestBuilder(); });
            MvvmCross.Platform.Mvx.RegisterSingleton<Cynovex.Code.Model.ServiceAccessLayer.IRecordsFileManager>(() => { return new RecordsFileManager(); });

            // The returned App is the core application object that MvvmCross starts once setup
            // completes.
            return new Cynovex.App();
        }

        /// <summary>
        /// Gives MvvmCross the object that receives its debug trace output.
        /// </summary>
        protected override MvvmCross.Platform.Platform.IMvxTrace CreateDebugTrace()
        {
            return new DebugTrace();
        }
    }

    public class DebugTrace : MvvmCross.Platform.Platform.IMvxTrace
    {
        public void Trace(MvvmCross.Platform.Platform.MvxTraceLevel level, string tag, Func<string> message)
        {
        }

        public void Trace(MvvmCross.Platform.Platform.MvxTraceLevel level, string tag, string message)
        {
        }

        /// <summary>
        /// The catch reports a FormatException at Error level, passing the original level and
        /// message as format arguments.
        /// </summary>
        public void Trace(MvvmCross.Platform.Platform.MvxTraceLevel level, string tag, string message, params object[] args)
        {
            try
            {
            }
            catch (FormatException)
            {
                Trace(MvxTraceLevel.Error, tag, "Exception during trace of {0} {1}", level, message);
            }
        }
    }
}
