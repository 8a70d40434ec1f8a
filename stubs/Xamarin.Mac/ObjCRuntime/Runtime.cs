// Stand-in for Xamarin.Mac ObjCRuntime: handle lookup, selectors, dlopen.
using System;
using System.IO;
using Foundation;

namespace ObjCRuntime
{
    public static class Runtime
    {
        public static NSObject GetNSObject(IntPtr ptr) => NSObject.Lookup(ptr);
    }

    public class Selector
    {
        public Selector(string name) { Name = name; }
        public string Name { get; }
    }

    public static class Dlfcn
    {
        /// <summary>Macho frameworks never load here: a missing file gives IntPtr.Zero, an existing one a dummy handle.</summary>
        public static IntPtr dlopen(string path, int mode) => File.Exists(path) ? new IntPtr(1) : IntPtr.Zero;
    }
}
