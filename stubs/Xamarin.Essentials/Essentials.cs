// Stand-in for the Xamarin.Essentials library, whose served build throws on every device call: only the members the app uses, kept on the local disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        static string dataDirectory;

        internal static string DataDirectory => dataDirectory ?? throw new InvalidOperationException("Call Xamarin.Essentials.Platform.Init(dataDirectory) first.");

        /// <summary>Sets the folder all files go under; calling it again resets the recorded lists and the preference cache.</summary>
        public static void Init(string dataDirectory)
        {
            if (string.IsNullOrEmpty(dataDirectory)) throw new ArgumentNullException(nameof(dataDirectory));
            Directory.CreateDirectory(dataDirectory);
            Platform.dataDirectory = Path.GetFullPath(dataDirectory);
            Preferences.Reset();
            Launcher.Reset();
            PhoneDialer.Reset();
        }
    }

    /// <summary>Key/value store persisted to &lt;data&gt;/preferences.json, written on every Set.</summary>
    public static class Preferences
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;

        internal static void Reset() { lock (gate) values = null; }

        static string FilePath => Path.Combine(Platform.DataDirectory, "preferences.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    var path = FilePath;
                    values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : null;
                    values = values ?? new Dictionary<string, object>();
                }
                return values;
            }
        }

        public static string Get(string key, string defaultValue)
        {
            lock (gate) return Values.TryGetValue(key, out var v) && v != null ? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static int Get(string key, int defaultValue)
        {
            lock (gate)
            {
                if (!Values.TryGetValue(key, out var v) || v == null) return defaultValue;
                try { return Convert.ToInt32(v, System.Globalization.CultureInfo.InvariantCulture); } catch (FormatException) { return defaultValue; }
            }
        }

        public static void Set(string key, string value) => Store(key, value);

        public static void Set(string key, int value) => Store(key, value);

        static void Store(string key, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                // As on the device, a null string removes the key.
                if (value == null) Values.Remove(key); else Values[key] = value;
                var path = FilePath;
                File.WriteAllText(path + ".tmp", JsonConvert.SerializeObject(values, Formatting.Indented));
                if (File.Exists(path)) File.Delete(path);
                File.Move(path + ".tmp", path);
            }
        }
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => Platform.DataDirectory;

        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(Platform.DataDirectory, "cache")).FullName;
    }

    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath, string contentType = null)
        {
            FullPath = fullPath ?? throw new ArgumentNullException(nameof(fullPath));
            ContentType = contentType;
        }

        public string FullPath { get; }
        public string ContentType { get; }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
        public string Title { get; set; }
    }

    /// <summary>Opening a file records its full path (in order) and raises Opened, in place of handing it to a viewer app.</summary>
    public static class Launcher
    {
        static readonly List<string> opened = new List<string>();

        public static event EventHandler<string> Opened;

        public static IReadOnlyList<string> OpenedFiles { get { lock (opened) return opened.ToArray(); } }

        internal static void Reset() { lock (opened) opened.Clear(); }

        public static Task OpenAsync(OpenFileRequest request)
        {
            if (request?.File == null) throw new ArgumentNullException(nameof(request));
            var path = Path.GetFullPath(request.File.FullPath);
            if (!System.IO.File.Exists(path)) return Task.FromException(new FileNotFoundException("File to open not found.", path));
            lock (opened) opened.Add(path);
            Opened?.Invoke(null, path);
            return Task.CompletedTask;
        }
    }

    /// <summary>Dialling records the number and raises Opened, in place of opening the phone app.</summary>
    public static class PhoneDialer
    {
        static readonly List<string> dialled = new List<string>();

        public static event EventHandler<string> Opened;

        public static IReadOnlyList<string> Dialled { get { lock (dialled) return dialled.ToArray(); } }

        internal static void Reset() { lock (dialled) dialled.Clear(); }

        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            lock (dialled) dialled.Add(number);
            Opened?.Invoke(null, number);
        }
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public bool Equals(DevicePlatform other) => string.Equals(name ?? "Unknown", other.name ?? "Unknown");
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => (name ?? "Unknown").GetHashCode();
        public override string ToString() => name ?? "Unknown";
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }
}
