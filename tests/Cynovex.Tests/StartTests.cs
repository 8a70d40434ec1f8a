/*
 * Checks what the program shows when it starts. With nobody signed in, the shared start lands on
 * the login screen. A second start over a signed-in data folder opens home and raises the new-app
 * notification. That second start loads the program's own assemblies again in a separate load
 * context, so its statics begin empty while the first copy keeps running in the same process.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;
using CynoVex.Mac;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// Shares the one started program with the other Program tests, so these tests run one after
    /// another.
    /// </summary>
    [Collection("Program")]
    public class StartTests : ProgramTest
    {
        [Fact]
        public void StartsOnTheLoginScreenWhenNobodyIsSignedIn()
        {
            // FirstScreen was recorded before any test acted, so this holds even if another test
            // in the collection has signed in since.
            Assert.IsType<LoginViewController>(TestEnvironment.FirstScreen);
            Assert.Equal(AppResources.Cynovex_Connect, TestEnvironment.Delegate._window.Title);
        }

        /// <summary>
        /// Quit signed in and set up, then started again: a second copy of the program (its own
        /// assemblies, so none of the first copy's state) on a copy of the data folder.
        /// </summary>
        [Fact]
        public void StartedAgainSignedInHomeAsksTheServerAndTellsOfTheNewApp()
        {
            SignedIn("Ann", false);
            SyncsEnded();
            // The copy is taken after syncs have ended, so the second start reads a settled
            // signed-in state while the first copy keeps its own folder.
            string folder = Path.Combine(Path.GetDirectoryName(TestEnvironment.AppFolder), "started-again");
            TestEnvironment.CopyFolder(TestEnvironment.AppFolder, folder);
            var copy = new ProgramCopy();
            // Every type is looked up through the copy's load context; a type the test names
            // directly would come from the default context, with none of the copy's state.
            Func<string, string, Type> type = (assembly, name) => copy.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(name, true);
            // The data folder must be set before the copy's application starts, as the first start
            // does with its own.
            type("CynovexMac", "CynoVex.Mac.AppDelegate").GetField("ApplicationPAth").SetValue(null, folder);
            type("Stubs", "AppKit.NSApplication").GetMethod("Init").Invoke(null, null);
            var run = type("Stubs", "Foundation.MainQueue").GetMethod("Run", BindingFlags.Static | BindingFlags.NonPublic);
            // Runs on a background thread so the test can go on while the queue runs, and so the
            // queue never holds the process open.
            new Thread(() => run.Invoke(null, null)) { IsBackground = true }.Start();
            // Declared dynamic because the copy's types differ from the test's own, and a cast to
            // them would fail.
            dynamic application = type("Stubs", "AppKit.NSApplication").GetProperty("SharedApplication").GetValue(null);
            dynamic appDelegate = Activator.CreateInstance(type("CynovexMac", "CynoVex.Mac.AppDelegate"));
            application.Delegate = appDelegate;
            appDelegate.WillFinishLaunching(null);
            appDelegate.DidFinishLaunching(null);

            // Compared by name because the copy's HomeSplitViewController is a different Type from
            // the one the test compiles against.
            Assert.Equal(nameof(HomeSplitViewController), ((object)appDelegate._window.ContentViewController).GetType().Name);
            var center = type("Stubs", "Foundation.NSUserNotificationCenter").GetProperty("DefaultUserNotificationCenter").GetValue(null);
            var delivered = (IList)center.GetType().GetField("Delivered", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(center);
            Until(() => delivered.Cast<dynamic>().ToList().Any(n => n.InformativeText == AppResources.timexconnect_app_update_available), "the new app's notification", 20);
        }

        /// <summary>
        /// The program's assemblies loaded again, with sqlite-net, which keeps its table mappings by
        /// type name; the other libraries are shared.
        /// </summary>
        private class ProgramCopy : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                // Any other assembly returns null and so comes from the default context, shared
                // with the first copy.
                return new[] { "CynovexMac", "Stubs", "SQLite-net" }.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
            }
        }
    }
}
