// Stand-in for the Xamarin.Essentials library, whose served build throws on every device call: only the members the app uses, kept on the local disk.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        static string data;

        internal static string DataDirectory => data ?? throw new InvalidOperationException("Call Xamarin.Essentials.Platform.Init(dataDirectory) first.");

        // All files go under dataDirectory; calling it again resets the recorded lists and the preference cache.
        public static void Init(string dataDirectory)
        {
            data = Directory.CreateDirectory(dataDirectory ?? throw new ArgumentNullException(nameof(dataDirectory))).FullName;
            Preferences.Reset();
            Launcher.Opens.Reset();
            PhoneDialer.Calls.Reset();
        }
    }

    // Kept in <data>/preferences.json, loaded lazily and written on every Set.
    public static class Preferences
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;

        internal static void Reset() { lock (gate) values = null; }

        static string FilePath => Path.Combine(Platform.DataDirectory, "preferences.json");

        static Dictionary<string, object> Values => values ?? (values = (File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath),
            new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : null) ?? new Dictionary<string, object>());

        public static string Get(string key, string defaultValue)
        {
            lock (gate) return Values.TryGetValue(key, out var v) && v != null ? Convert.ToString(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static int Get(string key, int defaultValue)
        {
            lock (gate) return Values.TryGetValue(key, out var v) && v != null && int.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        }

        public static void Set(string key, string value) => Store(key, value);

        public static void Set(string key, int value) => Store(key, value);

        static void Store(string key, object value)
        {
            lock (gate)
            {
                // A null string removes the key.
                if (value == null) Values.Remove(key ?? throw new ArgumentNullException(nameof(key))); else Values[key ?? throw new ArgumentNullException(nameof(key))] = value;
                File.WriteAllText(FilePath + ".tmp", JsonConvert.SerializeObject(values, Formatting.Indented));
                File.Delete(FilePath);
                File.Move(FilePath + ".tmp", FilePath);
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
        public ReadOnlyFile(string fullPath, string contentType = null) { FullPath = fullPath ?? throw new ArgumentNullException(nameof(fullPath)); ContentType = contentType; }
        public string FullPath { get; }
        public string ContentType { get; }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
        public string Title { get; set; }
    }

    // What the app handed to the device (files opened, numbers dialled), in order; the host reads it or listens to the event.
    sealed class Record
    {
        readonly List<string> items = new List<string>();
        public IReadOnlyList<string> Items { get { lock (items) return items.ToArray(); } }
        public void Reset() { lock (items) items.Clear(); }
        public void Add(string item, EventHandler<string> handler) { lock (items) items.Add(item); handler?.Invoke(null, item); }
    }

    public static class Launcher
    {
        internal static readonly Record Opens = new Record();
        public static event EventHandler<string> Opened;
        public static IReadOnlyList<string> OpenedFiles => Opens.Items;

        /// <summary>
        /// This stub only checks that the file exists, returning a faulted task if not, and records
        /// its full path. The library instead hands the file to another app on the device.
        /// </summary>
        public static Task OpenAsync(OpenFileRequest request)
        {
            var path = Path.GetFullPath(request?.File?.FullPath ?? throw new ArgumentNullException(nameof(request)));
            if (!System.IO.File.Exists(path)) return Task.FromException(new FileNotFoundException("File to open not found.", path));
            Opens.Add(path, Opened);
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        internal static readonly Record Calls = new Record();
        public static event EventHandler<string> Opened;
        public static IReadOnlyList<string> Dialled => Calls.Items;

        /// <summary>
        /// This stub only records the number, where the library opens the device's phone dialer
        /// with it.
        /// </summary>
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            Calls.Add(number, Opened);
        }
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// This stub always reports Android; the library reports the platform of the running
        /// device.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public bool Equals(DevicePlatform other) => ToString() == other.ToString();
        public override bool Equals(object obj) => obj is DevicePlatform p && Equals(p);
        public override int GetHashCode() => ToString().GetHashCode();
        public override string ToString() => name ?? "Unknown";
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }
}
