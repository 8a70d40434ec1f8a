/*
 * Starts the program once per test process and keeps what the tests need from that start: the
 * server URL, the watch and data folders, the app delegate and the first screen. Start builds a
 * temporary root per process and copies the sample watch into it. It points the environment and
 * the data folder there, starts the server in this process and rewrites the app's Info.plist to
 * the server's URL. Only then does it run the delegate's launch. Console output passes through
 * MailCapture from the server's start on, so LastPin can read the PINs the server prints.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using AppKit;
using CynoVex.Mac;
using Xunit;

namespace Cynovex.Tests
{
    /// <summary>
    /// Binds the Program collection to one shared TestEnvironment, so its constructor runs once for
    /// all tests in that collection.
    /// </summary>
    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<TestEnvironment>
    {
    }

    /// <summary>
    /// The program as its user starts it, once for all tests: the server stand-in in this process on
    /// a free port (its PIN mails captured), a copy of the sample watch in CYNOVEX_WATCH, the data
    /// folder in a temporary folder, and AppDelegate's own start with the stand-in application.
    /// </summary>
    public class TestEnvironment
    {
        private static readonly object gate = new object();
        private static readonly MailCapture mail = new MailCapture(Console.Out);
        private static bool started;

        public static string ServerUrl { get; private set; }
        public static string WatchFolder { get; private set; }
        public static string AppFolder { get; private set; }
        public static AppDelegate Delegate { get; private set; }
        /// <summary>
        /// What the main window showed right after the start, before any test acted.
        /// </summary>
        public static NSViewController FirstScreen { get; private set; }

        public TestEnvironment()
        {
            // Each constructed fixture calls Start, but only the first call does the work.
            Start();
        }

        public static void Start()
        {
            // The lock and the started flag make the start happen once per process, even when
            // Start is called again or from another thread.
            lock (gate)
            {
                if (started)
                {
                    return;
                }
                started = true;
                // The process ID in the folder name keeps test processes running at the same time
                // from sharing folders.
                var root = Path.Combine(Path.GetTempPath(), "cynovex-tests-" + Environment.ProcessId);
                AppFolder = Path.Combine(root, "app");
                // A volume name with a space, as a watch's may have.
                WatchFolder = Path.Combine(root, "cynovex watch");
                Directory.CreateDirectory(AppFolder);
                CopyFolder(Path.Combine(AppContext.BaseDirectory, "sample"), WatchFolder);
                // Set twice: once in the managed environment for .NET code, and once through libc
                // for native code, as the comment on setenv explains.
                Environment.SetEnvironmentVariable("CYNOVEX_WATCH", WatchFolder);
                setenv("CYNOVEX_WATCH", WatchFolder, 1);
                AppDelegate.ApplicationPAth = AppFolder;
                // Putting HOME under the temporary root keeps files the program writes in the
                // user's home, such as the launch agent, out of the real account.
                Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(Path.Combine(root, "home")).FullName);

                ServerUrl = StartServer();
                var plist = Path.Combine(AppContext.BaseDirectory, "Resources", "Info.plist");
                // Every loopback URL with a port is replaced, so a plist rewritten by an earlier
                // run also gets this run's port. This must happen before the launch so the program
                // reads the new address.
                File.WriteAllText(plist, Regex.Replace(File.ReadAllText(plist), "http://127.0.0.1:\\d+", ServerUrl));

                NSApplication.Init();
                Delegate = new AppDelegate();
                NSApplication.SharedApplication.Delegate = Delegate;
                Delegate.WillFinishLaunching(null);
                Delegate.DidFinishLaunching(null);
                // Read before any test runs, so it records the screen the launch chose.
                FirstScreen = Delegate._window.ContentViewController;
            }
        }

        /// <summary>
        /// The PIN the server stand-in last mailed to this address.
        /// </summary>
        public static string LastPin(string email)
        {
            return mail.LastPin(email);
        }

        // The watch stand-in (native) reads the process environment, which SetEnvironmentVariable
        // does not change here.
        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        private static string StartServer()
        {
            // Port 0 lets the system choose a free port; the listener is stopped only to free that
            // port for the server.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string url = "http://127.0.0.1:" + port;
            // Installed before the server starts so that every line the server writes passes
            // through the capture.
            Console.SetOut(mail);
            var entry = Assembly.Load("CynovexServer").EntryPoint;
            // The server's entry point runs on a background thread with the URL as its listening
            // address, as if started from the command line.
            new Thread(() => entry.Invoke(null, new object[] { new[] { "--urls", url } })) { IsBackground = true }.Start();
            // Tries up to 100 connections, 100 ms apart, about ten seconds in all, and returns the
            // URL at the first one accepted.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (var client = new TcpClient("127.0.0.1", port))
                    {
                        return url;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("the server stand-in did not start");
        }

        /// <summary>
        /// Copies every file under from to the same relative path under to, creating folders as
        /// needed and overwriting files already there; empty folders are not copied.
        /// </summary>
        public static void CopyFolder(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        /// <summary>
        /// Forwards all output to the wrapped writer unchanged; only WriteLine(string) also looks
        /// for PIN mails.
        /// </summary>
        private class MailCapture : TextWriter
        {
            private readonly TextWriter inner;
            /// <summary>
            /// Keys ignore letter case, so an address looked up in a different case still finds its
            /// PIN.
            /// </summary>
            private readonly Dictionary<string, string> pins = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public MailCapture(TextWriter inner)
            {
                this.inner = inner;
            }

            public override Encoding Encoding => inner.Encoding;

            /// <summary>
            /// The single-character write that the base class's other Write overloads fall back to,
            /// so those writes are forwarded but never matched.
            /// </summary>
            public override void Write(char value)
            {
                inner.Write(value);
            }

            public override void WriteLine(string value)
            {
                // A null line is matched as empty. A line such as "[mail] to <address>: PIN 4821"
                // stores "4821" under that address, and a later mail to the same address replaces
                // it.
                var match = Regex.Match(value ?? "", "^\\[mail\\] to (\\S+): PIN (\\d+)");
                if (match.Success)
                {
                    // Locked because server threads write while tests read.
                    lock (pins)
                    {
                        pins[match.Groups[1].Value] = match.Groups[2].Value;
                    }
                }
                inner.WriteLine(value);
            }

            public string LastPin(string email)
            {
                lock (pins)
                {
                    // Returns null when no PIN was seen for that address.
                    return pins.TryGetValue(email, out var pin) ? pin : null;
                }
            }
        }
    }
}
