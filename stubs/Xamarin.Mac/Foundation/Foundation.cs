// Stand-in for Xamarin.Mac Foundation: strings, collections, bundle (Info.plist, Resources/, nib loading), notifications.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Foundation
{
    public class NSCoder : NSObject { }

    public class NSString : NSObject
    {
        readonly string value;
        public NSString(string str) { value = str ?? string.Empty; }
        public static implicit operator string(NSString s) => s?.value;
        /// <summary>
        /// The encoding argument is ignored and the bytes are always read as UTF-8, unlike
        /// Foundation, which decodes them in the encoding given.
        /// </summary>
        public static NSString FromData(NSData data, NSStringEncoding encoding) => new NSString(System.Text.Encoding.UTF8.GetString(data.ToArray()));
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is NSString s && s.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public enum NSStringEncoding : ulong { UTF8 = 4 }

    public class NSArray : NSObject
    {
        internal readonly List<NSObject> Items;
        internal NSArray(IEnumerable<NSObject> items) { Items = items.ToList(); }
        public nuint Count => (nuint)Items.Count;
        public IntPtr ValueAt(nuint idx) => (int)idx < Items.Count ? Items[(int)idx].Handle : IntPtr.Zero;
    }

    public class NSDictionary : NSObject
    {
        internal readonly Dictionary<NSObject, NSObject> Items = new Dictionary<NSObject, NSObject>();
        public bool ContainsKey(NSObject key) => Items.ContainsKey(key);
        public NSObject ObjectForKey(NSObject key) => Items.TryGetValue(key, out var v) ? v : null;
        public NSObject ValueForKey(NSString key) => ObjectForKey(key);
    }

    public class NSData : NSObject
    {
        byte[] bytes;
        public static NSData FromArray(byte[] buffer) => new NSData { bytes = (byte[])buffer.Clone() };
        public byte[] ToArray() => (byte[])bytes.Clone();
        public override string ToString() => System.Text.Encoding.UTF8.GetString(bytes);
    }

    public class NSNotification : NSObject
    {
        internal NSNotification(NSString name, NSObject obj, NSDictionary userInfo) { Name = name; Object = obj; UserInfo = userInfo; }
        public NSString Name { get; }
        public NSObject Object { get; }
        public NSDictionary UserInfo { get; }
    }

    /// <summary>Keeps observers; the workspace's mount notifications reach them on the main thread.</summary>
    public class NSNotificationCenter : NSObject
    {
        readonly List<(NSString name, Action<NSNotification> notify)> observers = new List<(NSString, Action<NSNotification>)>();

        public NSObject AddObserver(NSString aName, Action<NSNotification> notify)
        {
            observers.Add((aName, notify));
            return new NSObject();
        }

        internal void Post(NSNotification notification)
        {
            foreach (var o in observers.Where(o => o.name.Equals(notification.Name)).ToList())
                MainQueue.Post(() => o.notify(notification), 0);
        }
    }

    public class NSBundle : NSObject
    {
        static NSBundle main;
        NSDictionary info;

        public static NSBundle MainBundle => main ??= new NSBundle();

        string ResourcePath => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Info.plist is looked for under Resources beside the program, while a real bundle keeps
        /// it in Contents, next to the Resources folder.
        /// </summary>
        public NSDictionary InfoDictionary => info ??= ReadPlist(Path.Combine(ResourcePath, "Info.plist"));

        public string BundleIdentifier => InfoDictionary.ObjectForKey(new NSString("CFBundleIdentifier"))?.ToString();

        public string PathForResource(string name, string ofType)
        {
            var file = string.IsNullOrEmpty(ofType) ? name : name + "." + ofType;
            if (!Directory.Exists(ResourcePath))
                return null;
            return Directory.EnumerateFiles(ResourcePath, file, SearchOption.AllDirectories).FirstOrDefault();
        }

        public bool LoadNibNamed(string nibName, NSObject owner, out NSArray topLevelObjects)
        {
            topLevelObjects = new NSArray(new[] { AppKit.NibLoader.Load(nibName, owner) });
            // Always reports true here, while AppKit returns false when the nib can't be loaded.
            return true;
        }

        /// <summary>Reads the top-level dict of an XML plist: string-ish values become NSString.</summary>
        static NSDictionary ReadPlist(string path)
        {
            var result = new NSDictionary();
            if (!File.Exists(path))
                return result;
            var dict = XDocument.Load(path).Root?.Element("dict");
            if (dict == null)
                return result;
            var elements = dict.Elements().ToList();
            for (int i = 0; i + 1 < elements.Count; i += 2)
                if (elements[i].Name == "key")
                {
                    var v = elements[i + 1];
                    // Every value becomes an NSString, with booleans as the text "true" or
                    // "false", where a real plist gives NSNumber, arrays and nested dictionaries.
                    var text = v.Name == "true" || v.Name == "false" ? v.Name.LocalName : v.Value;
                    result.Items[new NSString(elements[i].Value)] = new NSString(text);
                }
            return result;
        }
    }
}

namespace Foundation
{
    public class NSIndexSet : NSObject
    {
        internal readonly List<nint> Indexes = new List<nint>();
        public NSIndexSet() { }
        public nuint Count => (nuint)Indexes.Count;
        public nuint FirstIndex => Indexes.Count > 0 ? (nuint)Indexes[0] : nuint.MaxValue;
    }
}
