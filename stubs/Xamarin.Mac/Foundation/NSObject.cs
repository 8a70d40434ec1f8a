// Stand-in for Xamarin.Mac Foundation: NSObject (fake handles, main-thread queue) and the Register/Export/Outlet/Action attributes.
using System;
using System.Collections.Generic;
using System.Threading;
using ObjCRuntime;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
    public class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string selector) { Selector = selector; }
        public string Selector { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutletAttribute : ExportAttribute
    {
        public OutletAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : ExportAttribute
    {
        public ActionAttribute(string selector) : base(selector) { }
    }

    public class NSObject : IDisposable
    {
        static long nextHandle = 0x10000;
        static readonly Dictionary<IntPtr, WeakReference<NSObject>> objects = new Dictionary<IntPtr, WeakReference<NSObject>>();

        public NSObject() : this(IntPtr.Zero) { }

        protected internal NSObject(IntPtr handle)
        {
            // Handles come from a counter that starts at 0x10000 and steps by 16, not from the
            // Objective-C runtime as in Xamarin.Mac, so no native object stands behind them.
            if (handle == IntPtr.Zero)
                handle = new IntPtr(Interlocked.Add(ref nextHandle, 16));
            Handle = handle;
            lock (objects)
                objects[handle] = new WeakReference<NSObject>(this);
        }

        /// <summary>
        /// The coder is ignored and nothing is decoded, unlike Xamarin.Mac, where this constructor
        /// initializes the object from the archive.
        /// </summary>
        public NSObject(NSCoder coder) : this(IntPtr.Zero) { }

        public IntPtr Handle { get; private set; }

        internal static NSObject Lookup(IntPtr handle)
        {
            lock (objects)
                return objects.TryGetValue(handle, out var w) && w.TryGetTarget(out var o) ? o : null;
        }

        public virtual void AwakeFromNib() { }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases nothing here, unlike Xamarin.Mac, which releases the native object; the handle
        /// table entry also stays.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }

        public void InvokeOnMainThread(Action action) => MainQueue.Invoke(action);

        public void PerformSelector(Selector selector, NSObject withObject, double afterDelay)
        {
            // The selector is matched by reflection to a public method named after the part before
            // the first colon, with its first letter upper-cased ("reloadData:" gives ReloadData).
            // When there is no such method, nothing is posted, where Objective-C raises an
            // unrecognized-selector exception.
            var method = GetType().GetMethod(ToMethodName(selector.Name));
            if (method != null)
                MainQueue.Post(() => method.Invoke(this, method.GetParameters().Length == 1 ? new object[] { withObject } : null), afterDelay);
        }

        static string ToMethodName(string selector)
        {
            var name = selector.Split(':')[0];
            return char.ToUpperInvariant(name[0]) + name.Substring(1);
        }
    }

    /// <summary>The run loop of NSApplication.Main: a queue of actions run on the thread that called Main.</summary>
    internal static class MainQueue
    {
        static readonly List<(DateTime due, Action action)> queue = new List<(DateTime, Action)>();
        internal static Thread Thread;

        internal static bool OnMainThread => Thread == null || Thread == System.Threading.Thread.CurrentThread;

        internal static void Post(Action action, double delaySeconds)
        {
            lock (queue)
            {
                queue.Add((DateTime.UtcNow.AddSeconds(delaySeconds), action));
                Monitor.PulseAll(queue);
            }
        }

        internal static void Invoke(Action action)
        {
            if (OnMainThread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() => { try { action(); } catch (Exception ex) { error = ex; } finally { done.Set(); } }, 0);
                done.Wait();
            }
            if (error != null)
                throw error;
        }

        /// <summary>True when an action is due now.</summary>
        internal static bool HasDueWork
        {
            get
            {
                lock (queue)
                {
                    var now = DateTime.UtcNow;
                    return queue.Exists(q => q.due <= now);
                }
            }
        }

        /// <summary>Runs due actions on this thread, the main thread, until the application terminates.</summary>
        internal static void Run()
        {
            while (true)
            {
                Action next = null;
                lock (queue)
                {
                    var now = DateTime.UtcNow;
                    int index = -1;
                    for (int i = 0; i < queue.Count; i++)
                        if (queue[i].due <= now && (index < 0 || queue[i].due < queue[index].due))
                            index = i;
                    if (index >= 0)
                    {
                        next = queue[index].action;
                        queue.RemoveAt(index);
                    }
                    else
                    {
                        var wait = TimeSpan.FromMilliseconds(50);
                        foreach (var q in queue)
                            if (q.due - now < wait)
                                wait = q.due - now;
                        Monitor.Wait(queue, wait < TimeSpan.Zero ? TimeSpan.Zero : wait);
                    }
                }
                if (next != null)
                {
                    try { next(); }
                    catch (Exception ex) { Console.WriteLine("[error] " + ex.GetType().Name + ": " + ex.Message); Console.Error.WriteLine(ex); }
                }
            }
        }
    }
}
